/*
 * Bundles a topology snapshot as a collection time, kept as a raw long, plus node and connection
 * lists; both lists start empty, so a message without them still yields lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class NetworkTopologyData
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "collected_at")]
        public long CollectedAt { get; set; }

        [JsonProperty(PropertyName = "nodes")]
        public List<NetworkTopologyNodeData> Nodes { get; set; } = new List<NetworkTopologyNodeData>();

        [JsonProperty(PropertyName = "connections")]
        public List<NetworkTopologyConnectionData> Connections { get; set; } = new List<NetworkTopologyConnectionData>();

        #endregion
    }

    #endregion
}
