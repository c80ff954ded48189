using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Application.General;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.General
{
    /// <summary>
    /// Low Power Cluster
    /// </summary>
    [Serializable]
    public class LowPowerCluster : ClusterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LowPowerCluster"/> class. Called by factory.
        /// </summary>
        /// <param name="attributeValueObjects">Attribute values recieved by the commissioner.</param>
        public LowPowerCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.LowPower, "Low Power", attributeValueObjects)
        {
        }

        /// <summary>
        /// Supported revision for Low Power Cluster
        /// </summary>
        [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        /// <summary>
        /// Cluster type
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        /// <summary>
        /// Initializes an instance of the <see cref="LowPowerCluster"/> class. Called by FFD
        /// </summary>
        public LowPowerCluster()
        {
        }

        /// <summary>
        /// Sets an attribute for this cluster.
        /// </summary>
        /// <param name="attributeId">Attribute ID</param>
        /// <param name="value">Attribute value</param>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // This cluster defines no attributes, so every attribute report is refused.
            throw new Exceptions.MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }

        /// <summary>
        /// Sends the Sleep command to the device.
        /// </summary>
        [NodeFunctionAttribute(DisplayName = "Sleep")]
        public void Sleep()
        {
            // Sleep carries no payload, so null is sent as the command body.
            SendDeviceCommand("Sleep", null);
        }
    }
}
