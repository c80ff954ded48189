using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>The endpoint a directive or event is about: its id (the node's Guid), scope and cookie.</summary>
    public class AlexaEndpoint
    {
        [JsonProperty("scope", NullValueHandling = NullValueHandling.Ignore)]
        public AlexaScope Scope { get; set; }

        [JsonProperty("endpointId")]
        public string EndpointId { get; set; }

        [JsonProperty("cookie", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> Cookie { get; set; }
    }
}
