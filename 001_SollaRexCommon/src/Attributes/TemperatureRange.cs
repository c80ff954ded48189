/*
 * Model for a Celsius temperature span, carried as two doubles under minThresholdCelsius and
 * maxThresholdCelsius JSON keys.
 */
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    public class TemperatureRange
    {
        /// <summary>
        /// This parameterless constructor leaves both thresholds at 0.0, which lets Newtonsoft.Json
        /// create an instance before filling properties.
        /// </summary>
        public TemperatureRange()
        {

        }
        public TemperatureRange(double min, double max)
        {
            MinThresholdCelsius = min;
            MaxThresholdCelsius = max;
        }
        [JsonProperty("minThresholdCelsius")]
        public double MinThresholdCelsius { get; set; }
        [JsonProperty("maxThresholdCelsius")]
        public double MaxThresholdCelsius { get; set; }
    }
}
