/*
 * Maps one event reported by a node: its source as node, endpoint and cluster ids, the event id
 * and number, a priority, a timestamp with its type code, and the raw payload kept as a JToken for
 * later conversion.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class NodeEventMessage
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "node_id")]
        public ulong NodeId { get; set; }

        [JsonProperty(PropertyName = "endpoint_id")]
        public ushort EndpointId { get; set; }

        [JsonProperty(PropertyName = "cluster_id")]
        public uint ClusterId { get; set; }

        [JsonProperty(PropertyName = "event_id")]
        public uint EventId { get; set; }

        [JsonProperty(PropertyName = "event_number")]
        public int EventNumber { get; set; }

        [JsonProperty(PropertyName = "priority")]
        public int Priority { get; set; }

        /// <summary>
        /// Kept as the raw long received, alongside TimestampType, which is also a raw integer; no
        /// time conversion happens here.
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        public long Timestamp { get; set; }

        [JsonProperty(PropertyName = "timestamp_type")]
        public int TimestampType { get; set; }

        [JsonProperty(PropertyName = "data")]
        public JToken Data { get; set; }

        #endregion
    }

    #endregion
}
