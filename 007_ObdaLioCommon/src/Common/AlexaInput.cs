using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>An input an Input controller can select ("HDMI 1").</summary>
    public class AlexaInput
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
