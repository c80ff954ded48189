/*
 * The constructor starts an empty list, and AddMode appends the enum member's name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ObdaLio.Common.Enums;

namespace ObdaLio.Common
{
    /// <summary>The sound modes an Equalizer controller supports.</summary>
    public class AlexaEqualizerModes
    {
        public AlexaEqualizerModes()
        {
            Supported = new List<AlexaEqualizerMode>();
        }

        [JsonProperty("supported")]
        public List<AlexaEqualizerMode> Supported { get; set; }

        public void AddMode(AlexaSupportedEqualizerModes mode)
        {
            // There is no duplicate check, so adding one mode twice lists it twice.
            Supported.Add(new AlexaEqualizerMode { Name = mode.ToString() });
        }
    }
}
