using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>
    /// The answer to a directive, and the body of a proactive report: the event and, except for an
    /// error, the context with the endpoint's current properties.
    /// </summary>
    public class AlexaResponse
    {
        public AlexaResponse()
        {
            Event = new AlexaEvent();
        }

        [JsonProperty("event")]
        public AlexaEvent Event { get; set; }

        [JsonProperty("context", NullValueHandling = NullValueHandling.Ignore)]
        public AlexaContext Context { get; set; }
    }
}
