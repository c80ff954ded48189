using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>What caused a change or event ("PHYSICAL_INTERACTION", "VOICE_INTERACTION", ...).</summary>
    public class AlexaCause
    {
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
