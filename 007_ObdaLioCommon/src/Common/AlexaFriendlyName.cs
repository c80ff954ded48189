using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>A friendly name: a text in a locale ("text") or a catalogue asset ("asset").</summary>
    public class AlexaFriendlyName
    {
        public AlexaFriendlyName()
        {
            Value = new AlexaTextValue();
        }

        [JsonProperty("@type")]
        public string Type { get; set; }

        [JsonProperty("value")]
        public AlexaTextValue Value { get; set; }
    }
}
