using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>The directive an action mapping runs: its name and payload.</summary>
    public class AlexaActionMappingDirective
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("payload")]
        public AlexaPayload Payload { get; set; }
    }
}
