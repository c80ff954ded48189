/*
 * Newtonsoft writes these under the given JSON names, and since no null handling is set, an unset
 * member is written as null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>Actions ("Alexa.Actions.Open") that run one directive.</summary>
    public class AlexaActionMapping
    {
        [JsonProperty("@type")]
        public string Type { get; set; }

        [JsonProperty("actions")]
        public List<string> Actions { get; set; }

        [JsonProperty("directive")]
        public AlexaActionMappingDirective Directive { get; set; }
    }
}
