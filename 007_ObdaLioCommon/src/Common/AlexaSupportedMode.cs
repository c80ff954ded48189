using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>One mode of a Mode controller and its names.</summary>
    public class AlexaSupportedMode
    {
        public AlexaSupportedMode()
        {
            ModeResources = new AlexaCapabilityResources();
        }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("modeResources")]
        public AlexaCapabilityResources ModeResources { get; set; }
    }
}
