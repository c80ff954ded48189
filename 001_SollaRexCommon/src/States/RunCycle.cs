/*
 * Holds the current and next cycle text and a language tag, serialized as currentCycle, nextCycle
 * and lang.
 */
using Newtonsoft.Json;

namespace SollaRex.Common.States
{
    public class RunCycle
    {
        [JsonProperty("currentCycle")]
        public string CurrentCycle { get; set; }

        [JsonProperty("nextCycle")]
        public string NextCycle { get; set; }

        [JsonProperty("lang")]
        public string Lang { get; set; }
    }
}
