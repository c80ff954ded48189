using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>Utterances ("open", "raise") mapped to directives of a capability.</summary>
    public class AlexaSemantics
    {
        [JsonProperty("actionMappings")]
        public List<AlexaActionMapping> ActionMappings { get; set; }
    }
}
