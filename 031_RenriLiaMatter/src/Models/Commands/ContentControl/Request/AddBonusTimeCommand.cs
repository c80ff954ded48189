namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    /// <summary>
    /// Content control request adding bonus time, authorised by a PIN code.
    /// </summary>
    public class AddBonusTimeCommand
    {
        /// <summary>
        /// BonusTime is in seconds, for example 1800 for thirty minutes. The PIN is not checked
        /// here.
        /// </summary>
        public AddBonusTimeCommand(string pinCode, uint bonusTime)
        {
            PINCode = pinCode;
            BonusTime = bonusTime;
        }

        /// <summary>
        /// Gets or sets the PIN code associated with the bonus time command.
        /// </summary>
        public string PINCode { get; set; }

        /// <summary>
        /// Gets or sets the bonus time in seconds to be added.
        /// </summary>
        public uint BonusTime { get; set; }
    }
}
