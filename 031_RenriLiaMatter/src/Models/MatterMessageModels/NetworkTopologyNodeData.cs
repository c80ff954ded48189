/*
 * Maps one node of a network topology from snake_case JSON. It covers a string id, an optional
 * numeric node id, availability and bridge flags, rloc16, extended address and PAN id, network
 * name, ssid and bssid, last-seen time, and host, vendor and model names. Nullable fields stay
 * null when absent, and strings default to empty. The last three properties are JsonIgnore, so
 * they never come from or go into JSON and must be filled after deserializing.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class NetworkTopologyNodeData
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "kind")]
        public string Kind { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "network_type")]
        public string NetworkType { get; set; } = string.Empty;

        /// <summary>
        /// Null when the key is absent, which keeps a missing id distinct from node zero.
        /// </summary>
        [JsonProperty(PropertyName = "node_id")]
        public ulong? NodeId { get; set; }

        [JsonProperty(PropertyName = "available")]
        public bool? Available { get; set; }

        [JsonProperty(PropertyName = "is_bridge")]
        public bool? IsBridge { get; set; }

        /// <summary>
        /// The ushort holds the 16-bit value, so a JSON number outside 0 to 65535 cannot be stored
        /// and makes deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "rloc16")]
        public ushort? Rloc16 { get; set; }

        [JsonProperty(PropertyName = "role")]
        public string Role { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "ext_address")]
        public string ExtAddress { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "ext_pan_id")]
        public string ExtPanId { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "network_name")]
        public string NetworkName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "ssid")]
        public string Ssid { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "bssid")]
        public string Bssid { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "last_seen")]
        public long? LastSeen { get; set; }

        [JsonProperty(PropertyName = "host_name")]
        public string HostName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "vendor_name")]
        public string VendorName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "model_name")]
        public string ModelName { get; set; } = string.Empty;

        /// <summary>
        /// Ignored by JSON in both directions, so it stays empty after deserializing until code
        /// outside this class sets it, as do Icon and ThreadVersion.
        /// </summary>
        [JsonIgnore]
        public string Name { get; set; } = string.Empty;

        [JsonIgnore]
        public string Icon { get; set; } = string.Empty;

        [JsonIgnore]
        public ushort? ThreadVersion { get; set; }

        #endregion
    }

    #endregion
}
