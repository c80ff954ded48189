using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>A temperature and its scale ("CELSIUS", "FAHRENHEIT", "KELVIN").</summary>
    public class AlexaTemperatureValue
    {
        [JsonProperty("value")]
        public double Value { get; set; }

        [JsonProperty("scale")]
        public string Scale { get; set; }
    }
}
