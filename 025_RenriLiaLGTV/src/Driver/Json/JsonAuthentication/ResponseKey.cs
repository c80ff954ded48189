using System;

using Newtonsoft.Json;

namespace RenriLia.LGTV.Driver.Json.JsonAuthentication
{ 
    public class ResponseKey
    {
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The payload type comes from the JsonHello namespace, not from JsonChannel's Channel.
        /// </summary>
        [JsonProperty(PropertyName = "payload")]
        public JsonHello.Payload Payload { get; set; }
    }
}
