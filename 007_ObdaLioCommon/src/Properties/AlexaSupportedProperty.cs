using Newtonsoft.Json;

namespace ObdaLio.Common.Properties
{
    /// <summary>Name of a property a capability supports ("powerState", "brightness", ...).</summary>
    public class AlexaSupportedProperty
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
