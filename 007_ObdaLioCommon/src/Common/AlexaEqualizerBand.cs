using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>
    /// An equalizer band: in a directive its name and level (or level delta and direction), in a
    /// reported property its name and value.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class AlexaEqualizerBand
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public int? Value { get; set; }

        [JsonProperty("level")]
        public int? Level { get; set; }

        [JsonProperty("levelDelta")]
        public int? LevelDelta { get; set; }

        [JsonProperty("levelDirection")]
        public string LevelDirection { get; set; }
    }
}
