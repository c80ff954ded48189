namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    /// <summary>
    /// Content control request that replaces the PIN; the old PIN must match for the change.
    /// </summary>
    public class UpdatePINCommand
    {
        /// <summary>
        /// Both strings are stored unchecked, so equal or empty values pass through.
        /// </summary>
        public UpdatePINCommand(string oldPin, string newPin)
        {
            OldPIN = oldPin;
            NewPIN = newPin;
        }

        /// <summary>
        /// Gets or sets the existing PIN value.
        /// </summary>
        public string OldPIN { get; set; }

        /// <summary>
        /// Gets or sets the new PIN value.
        /// </summary>
        public string NewPIN { get; set; }
    }
}
