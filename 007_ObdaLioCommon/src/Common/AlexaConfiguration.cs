using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>Configuration of a Range controller (supported range) or Mode controller (modes, ordered).</summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class AlexaConfiguration
    {
        [JsonProperty("supportedRange")]
        public AlexaSupportedRange SupportedRange { get; set; }

        [JsonProperty("ordered")]
        public bool? Ordered { get; set; }

        [JsonProperty("supportedModes")]
        public List<AlexaSupportedMode> SupportedModes { get; set; }
    }
}
