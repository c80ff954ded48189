namespace RenriLia.Matter.Models.Commands.ContentControl.Response
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the response for resetting a PIN.
    /// </summary>
    public class ResetPINResponseCommand
    {
        /// <summary>
        /// Gets or sets the new PIN code.
        /// </summary>
        [JsonProperty("pINCode")]
        public string PINCode { get; set; } = string.Empty;
    }
}
