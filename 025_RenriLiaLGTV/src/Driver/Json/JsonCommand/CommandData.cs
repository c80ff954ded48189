/*
 * Shape of every command sent through SendCommand. Json.NET writes its four properties under these
 * lowercase names, and a payload left null is written as null.
 */
using Newtonsoft.Json;

namespace RenriLia.LGTV.Driver.Json.JsonCommand
{
    public class CommandData
    {
        [JsonProperty(PropertyName = "id")] public string Id { get; set; }

        [JsonProperty(PropertyName = "type")] public string Type { get; set; }

        [JsonProperty(PropertyName = "uri")] public string Uri { get; set; }

        [JsonProperty(PropertyName = "payload")]
        public System.Collections.Generic.Dictionary<object, object> CommandPayload { get; set; }
    }
}
