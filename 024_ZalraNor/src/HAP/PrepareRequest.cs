/*
 * JSON model of a request that carries a pid and a ttl, both as non-nullable numbers.
 */
using Newtonsoft.Json;

namespace ZalraNor.HAP
{
    public class PrepareRequest
    {
        #region Getter/Setter

        [JsonProperty(PropertyName = "pid")]
        public ulong PID { get; set; }

        [JsonProperty(PropertyName = "ttl")]
        public uint TTL { get; set; }

        #endregion Getter/Setter
    }
}
