using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>The changed properties of a ChangeReport and what changed them.</summary>
    public class AlexaChange
    {
        [JsonProperty("cause")]
        public AlexaCause Cause { get; set; }

        [JsonProperty("properties")]
        public List<AlexaProperty> Properties { get; set; }
    }
}
