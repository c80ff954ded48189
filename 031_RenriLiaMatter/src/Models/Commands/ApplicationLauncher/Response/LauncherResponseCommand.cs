/*
 * Deserialization target for launcher replies, mapping the JSON keys status and data; Data stays
 * an empty string when its key is missing.
 */
using RenriLia.Matter.Models.Enums.ApplicationLauncher;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ApplicationLauncher.Response
{
    public class LauncherResponseCommand
    {
        [JsonProperty("status")]
        public StatusEnum Status { get; set; }
        [JsonProperty("data")]
        public string Data { get; set; } = string.Empty;
    }
}
