/*
 * Base for label clusters that expose a fixed label list. ILabelCollection's default
 * SetAttributeArray fills LabelList, while SetAttributeCore rejects every attribute ID. OnInit
 * asks the parent node for a subscription to the LabelList attribute, and Labels renders the
 * current list as text.
 */
using RenriLia.Matter.Clusters.Common.Interfaces;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Common;
using RenriLia.Matter.Models.MatterMessageModels;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;

namespace RenriLia.Matter.Clusters.Common
{
    public abstract class FixedLabelCluster : ClusterBase, ILabelCollection
    {
        protected FixedLabelCluster(ClusterId clusterId, string clusterName, List<AttributeValueObject> attributeValueObjects) : base(clusterId, clusterName, attributeValueObjects) { }

        protected FixedLabelCluster() { }

        private enum AttributeId
        {
            LabelList = 0,
        }

        /// <summary>
        /// Backing list for the interface's default methods. SetAttributeArray clears and refills
        /// it.
        /// </summary>
        public List<LabelPair> LabelList { get; set; } = [];

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;
        [NodeSetting(DisplayName = "Labels", ReadOnly = true, Description = "Label entries exposed by the device")]
        public string Labels => ((ILabelCollection)this).GetLabelsToString();

        /// <summary>
        /// Throws for every ID, so any non-global value passed through ParseAttributes ends up only
        /// as a debug log in SetAttribute.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }

        protected override void OnInit()
        {
            base.OnInit();
            // The path is endpoint/cluster/0 with decimal numbers. For example, endpoint 2 on
            // cluster 0x40 subscribes to "2/64/0".
            this.MatterNode.SubscribeToAttribute($"{MatterEndpoint.Id}/{(uint)Id}/{(uint)AttributeId.LabelList}");
        }
    }
}
