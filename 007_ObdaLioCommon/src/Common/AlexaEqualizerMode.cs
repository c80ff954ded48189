/*
 * Holds one mode name, which AlexaEqualizerModes.AddMode fills from an enum name.
 */
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>One supported equalizer mode.</summary>
    public class AlexaEqualizerMode
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
