/*
 * Model for one sensor's state report: its name, current state text and an integer priority,
 * serialized under camelCase JSON keys.
 */
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    public class SensorStateNotification
    {
        /// <summary>
        /// Priority is set to 0 here, while Name and CurrentSensorState stay null until assigned.
        /// </summary>
        public SensorStateNotification()
        {
            Priority = 0;
        }
        [JsonProperty("priority")]
        public int Priority { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("currentSensorState")]
        public string CurrentSensorState { get; set; }
    }
}
