using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>Header of a directive or event.</summary>
    public class AlexaHeader
    {
        [JsonProperty("namespace")]
        public string Namespace { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("payloadVersion")]
        public string PayloadVersion { get; set; }

        [JsonProperty("messageId")]
        public string MessageId { get; set; }

        /// <summary>Sent with a directive; the response carries it back.</summary>
        [JsonProperty("correlationToken", NullValueHandling = NullValueHandling.Ignore)]
        public string CorrelationToken { get; set; }

        /// <summary>
        /// Set by the vendor cloud on a Discover directive: the name of the endpoint group
        /// (ObdaLio.Endpoints node under the Alexa node) the linked user has access to.
        /// </summary>
        [JsonProperty("applianceGroup", NullValueHandling = NullValueHandling.Ignore)]
        public string ApplianceGroup { get; set; }
    }
}
