using System.Collections.Generic;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>One fan speed: the name commands use and its synonyms per language.</summary>
    public class FanSpeed
    {
        public FanSpeed()
        {
            SpeedValues = new List<FanSpeedValue>();
        }

        [JsonProperty("speed_name")]
        public string SpeedName { get; set; }

        [JsonProperty("speed_values")]
        public List<FanSpeedValue> SpeedValues { get; set; }
    }
}
