using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>
    /// An Alexa directive: what to do (header namespace and name), to which endpoint, with which
    /// arguments (payload). Also the directive an action mapping names.
    /// </summary>
    public class AlexaDirective
    {
        [JsonProperty("header")]
        public AlexaHeader Header { get; set; }

        [JsonProperty("endpoint", NullValueHandling = NullValueHandling.Ignore)]
        public AlexaEndpoint Endpoint { get; set; }

        [JsonProperty("payload")]
        public AlexaPayload Payload { get; set; }
    }
}
