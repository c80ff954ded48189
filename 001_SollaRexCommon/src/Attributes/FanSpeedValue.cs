/*
 * Newtonsoft.Json writes one language's entry of a fan speed as "lang" with its "speed_synonym"
 * list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>Synonyms of a fan speed in one language.</summary>
    public class FanSpeedValue
    {
        public FanSpeedValue()
        {
            // The list starts empty, so synonyms can be added right after construction.
            SpeedSynonym = new List<string>();
        }

        [JsonProperty("speed_synonym")]
        public List<string> SpeedSynonym { get; set; }

        [JsonProperty("lang")]
        public string Language { get; set; }
    }
}
