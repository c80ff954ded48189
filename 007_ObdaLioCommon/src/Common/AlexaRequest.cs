using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>A request the Alexa cloud forwards to the server: one directive.</summary>
    public class AlexaRequest
    {
        [JsonProperty("directive")]
        public AlexaDirective Directive { get; set; }
    }
}
