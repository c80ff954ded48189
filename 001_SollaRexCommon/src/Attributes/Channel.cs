/*
 * Holds one channel as JSON: a "key" id, its "names" and a "number" kept as text, not parsed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>A channel of a Channel trait (availableChannels).</summary>
    public class Channel
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("names")]
        public List<string> Names { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }
    }
}
