/*
 * Holds the bounds that Newtonsoft.Json writes as temperatureMinK and temperatureMaxK; the
 * constructor stores them as given.
 */
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>Colour temperatures a ColorSetting trait supports, in Kelvin.</summary>
    public class ColorTemperatureRange
    {
        /// <summary>
        /// Callers must pass min before max, because nothing here swaps or checks them.
        /// </summary>
        public ColorTemperatureRange(int min, int max)
        {
            TemperatureMinK = min;
            TemperatureMaxK = max;
        }

        [JsonProperty("temperatureMinK")]
        public int TemperatureMinK { get; set; }

        [JsonProperty("temperatureMaxK")]
        public int TemperatureMaxK { get; set; }
    }
}
