/*
 * Holds a node's Network Commissioning cluster and keeps only its Thread version attribute. Any
 * other reported attribute throws, and each update raises a property change for ThreadVersion.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    /// <summary>
    /// Network Commissioning: the node's network interface; the network map reads the Thread
    /// version a Thread node reports here.
    /// </summary>
    [Serializable]
    public class NetworkCommissioningCluster : ClusterBase
    {
        /// <summary>
        /// Only this ID is mapped, so every other attribute of the cluster reaches the throwing
        /// default.
        /// </summary>
        private enum AttributeId
        {
            ThreadVersion = 0x000A,
        }

        /// <summary>
        /// Null until the node reports a version, and null again if it reports a null value.
        /// </summary>
        private ushort? _threadVersion;

        public NetworkCommissioningCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.NetworkCommissioning, "Network Commissioning", attributeValueObjects)
        {
        }

        public NetworkCommissioningCluster()
        {
        }

        /// <summary>
        /// Fixed at 1 and shown read-only under Info.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        [NodeSetting(DisplayName = "Thread Version", ReadOnly = true)]
        public ushort? ThreadVersion
        {
            get => _threadVersion;
            set
            {
                // The notification fires on every set, even when the value is unchanged.
                _threadVersion = value;
                OnPropertyChanged(nameof(ThreadVersion));
            }
        }

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.ThreadVersion:
                    // A null report clears the version instead of storing 0, and a value above
                    // 65535 makes Convert throw OverflowException.
                    ThreadVersion = value == null ? null : Convert.ToUInt16(value);
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
