using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>A colour as Alexa sends and reports it: hue (0-360), saturation and brightness (0-1).</summary>
    public class AlexaColor
    {
        [JsonProperty("hue")]
        public double Hue { get; set; }

        [JsonProperty("saturation")]
        public double Saturation { get; set; }

        [JsonProperty("brightness")]
        public double Brightness { get; set; }
    }
}
