using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>Lowest and highest level of the equalizer bands.</summary>
    public class AlexaEqualizerRange
    {
        [JsonProperty("minimum")]
        public int Minimum { get; set; }

        [JsonProperty("maximum")]
        public int Maximum { get; set; }
    }
}
