using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>An event sent to Alexa: a response, an error, a state or change report, a discovery answer.</summary>
    public class AlexaEvent
    {
        public AlexaEvent()
        {
            Header = new AlexaHeader();
            Payload = new AlexaPayload();
        }

        [JsonProperty("header")]
        public AlexaHeader Header { get; set; }

        [JsonProperty("endpoint", NullValueHandling = NullValueHandling.Ignore)]
        public AlexaEndpoint Endpoint { get; set; }

        [JsonProperty("payload")]
        public AlexaPayload Payload { get; set; }
    }
}
