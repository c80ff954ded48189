/*
 * Holds one sensor's name and its raw numeric reading, serialized as name and rawValue.
 */
using Newtonsoft.Json;

namespace SollaRex.Common.States
{
    public class CurrentSensorStateRaw
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("rawValue")]
        public double RawValue { get; set; }
    }
}
