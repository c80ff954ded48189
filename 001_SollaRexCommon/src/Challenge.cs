/*
 * Challenge answer from an EXECUTE request: an entered PIN or acknowledgement.
 */
using Newtonsoft.Json;

namespace SollaRex.Common
{
    public class Challenge
    {
        [JsonProperty("pin")]
        public string PIN { get; set; }

        [JsonProperty("ack")]
        public bool? Ack { get; set; }
    }
}
