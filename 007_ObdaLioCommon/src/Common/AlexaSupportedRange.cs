using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>Range a Range controller accepts, and its step.</summary>
    public class AlexaSupportedRange
    {
        [JsonProperty("minimumValue")]
        public double MinimumValue { get; set; }

        [JsonProperty("maximumValue")]
        public double MaximumValue { get; set; }

        [JsonProperty("precision")]
        public double Precision { get; set; }
    }
}
