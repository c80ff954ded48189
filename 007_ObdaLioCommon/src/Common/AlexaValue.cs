using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>A property value Alexa wants wrapped in an object ({"value": "OK"}).</summary>
    public class AlexaValue
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
