/*
 * Holds one sensor's name and its current state text, serialized as name and currentSensorState.
 */
using Newtonsoft.Json;

namespace SollaRex.Common.States
{
    public class CurrentSensorStateData
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("currentSensorState")]
        public string CurrentSensorState { get; set; }
    }
}
