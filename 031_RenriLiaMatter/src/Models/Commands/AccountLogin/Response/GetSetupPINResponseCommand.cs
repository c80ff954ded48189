using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.AccountLogin.Response
{
    /// <summary>
    /// Reply holding a setup PIN. It stays empty when "setupPIN" is absent.
    /// </summary>
    public class GetSetupPINResponseCommand
    {
        /// <summary>
        /// A setup PIN associated with the temporary account identifier.
        /// </summary>
        [JsonProperty("setupPIN")]
        public string SetupPIN { get; set; } = string.Empty;
    }
}
