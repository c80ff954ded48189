/*
 * An address of a cluster on a node or group endpoint, set once through the primary constructor
 * into get-only properties and rendered as text by ToString.
 */
using BOSCommon.Drivers.Matter;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class MatterPath(
        ulong? nodeId,
        ushort? groupId,
        ushort endpointId,
        ClusterId clusterId)
    {
        #region PUBLIC PROPERTIES

        public ulong? NodeId { get; } = nodeId;

        public ushort? GroupId { get; } = groupId;

        public ushort EndpointId { get; } = endpointId;

        public ClusterId ClusterId { get; } = clusterId;

        #endregion

        #region PUBLIC METHODS

        public override string ToString()
        {
            // The node id takes precedence over the group id. With node 5, endpoint 1 and cluster
            // 6 the text is "N-5 / EP-1 / C-6". With no node and group 3 it is "G-3 / EP-1 / C-6".
            // The cluster is cast to uint, so it prints as a number.
            return $"{(this.NodeId.HasValue ? $"N-{this.NodeId}" : $"G-{this.GroupId}")} / EP-{this.EndpointId} / C-{(uint)this.ClusterId}";
        }

        #endregion
    }

    #endregion
}
