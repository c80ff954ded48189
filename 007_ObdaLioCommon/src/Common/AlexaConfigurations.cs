using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>Configurations of an Equalizer controller: its bands and its modes.</summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class AlexaConfigurations
    {
        [JsonProperty("bands")]
        public AlexaEqualizerBands Bands { get; set; }

        [JsonProperty("modes")]
        public AlexaEqualizerModes Modes { get; set; }
    }
}
