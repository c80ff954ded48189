/*
 * Describes a binding target as a node id and an endpoint, written under the JSON keys node and
 * endpoint, plus a description string that never enters the JSON.
 */
using System;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    [Serializable]
    public class BindingInfo
    {
        #region PUBLIC METHODS

        public BindingInfo()
        {
        }

        /// <summary>
        /// Sets only the two ids and leaves the description at its empty default.
        /// </summary>
        public BindingInfo(
            ulong targetStructNode,
            ushort targetStructEndpoint)
        {
            this.NodeId = targetStructNode;
            this.EndpointId = targetStructEndpoint;
        }

        #endregion

        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "node")]
        public ulong NodeId { get; set; }

        [JsonProperty(PropertyName = "endpoint")]
        public ushort EndpointId { get; set; }

        /// <summary>
        /// JsonIgnore keeps it out of serialized output, and deserializing leaves it empty.
        /// </summary>
        [JsonIgnore]
        public string NodeDescription { get; set; } = string.Empty;

        #endregion
    }

    #endregion
}
