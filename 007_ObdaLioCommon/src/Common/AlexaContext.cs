using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>The state of an endpoint sent with a response or report.</summary>
    public class AlexaContext
    {
        public AlexaContext()
        {
            Properties = new List<AlexaProperty>();
        }

        [JsonProperty("properties", NullValueHandling = NullValueHandling.Ignore)]
        public List<AlexaProperty> Properties { get; set; }
    }
}
