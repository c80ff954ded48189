/*
 * Gives a cluster object access to the server, node and endpoint that own it, and to its own
 * cluster id.
 */
using BOSCommon.Drivers.Matter;

namespace RenriLia.Matter.Clusters.Common
{
    public interface ICluster
    {
        public MatterServer MatterServer { get; }

        public MatterEndpoint MatterEndpoint { get; }

        public MatterNode MatterNode { get; }

        public ClusterId Id { get; }
    }
}
