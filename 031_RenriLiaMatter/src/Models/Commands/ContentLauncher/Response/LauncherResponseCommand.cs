using RenriLia.Matter.Models.Enums.ContentLauncher;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ContentLauncher.Response
{

    /// <summary>
    /// Content launcher reply. Deserialisation maps the lower-case JSON keys onto these properties.
    /// Data defaults to an empty string, so it is not null when the key is missing.
    /// </summary>
    public class LauncherResponseCommand
    {
        /// <summary>
        /// Status indicating if the launch request was successful and if so if user interaction is required.
        /// </summary>
        [JsonProperty("status")]
        public StatusEnum Status { get; set; }

        /// <summary>
        /// If data is present it is an implementation specific message with extra details.
        /// </summary>
        [JsonProperty("data")]
        public string Data { get; set; } = string.Empty;
    }
}
