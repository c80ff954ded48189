/*
 * Describes one software fault by numeric ID, name and fault recording; both strings default to
 * empty so absent keys never yield null.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.SoftwareDiagnostics
{
    public class SoftwareFaultEvent
    {
        [JsonProperty("iD")]
        public ulong ID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; } = string.Empty;

        [JsonProperty("faultRecording")]
        public string FaultRecording { get; set; } = string.Empty;
    }
}
