/*
 * Names the challenge type demanded when a command needs confirmation.
 */
using Newtonsoft.Json;

namespace SollaRex.Common
{
    public class ChallengeNeeded
    {
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
