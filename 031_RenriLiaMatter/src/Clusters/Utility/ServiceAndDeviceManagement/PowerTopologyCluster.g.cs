using System;
using System.Collections.Generic;

using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.MatterMessageModels;

using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [Serializable]
    public class PowerTopologyCluster : ClusterBase
    {
        public override bool IsHidden => true;


        [Flags]
        enum Features
        {
            [System.ComponentModel.Description("Node Topology")]
            NODE  = 0x00000001, /* Is this NODE supported? */
            [System.ComponentModel.Description("Tree Topology")]
            TREE  = 0x00000002, /* Is this TREE supported? */
            [System.ComponentModel.Description("Set Topology")]
            SET   = 0x00000004, /* Is this SET supported? */
            [System.ComponentModel.Description("Dynamic Power Flow")]
            DYPF  = 0x00000008, /* Is this DYPF supported? */
        }

        #region MyRegion
        Features SupportedFeatures => (Features)FeatureMap;
        #endregion


        List<UInt16> availableEndpoints = new List<UInt16>();
        List<UInt16> activeEndpoints = new List<UInt16>();


        #region Construction
        public PowerTopologyCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.PowerTopology, ClusterName.PowerTopology, attributeValueObjects) { }
        public PowerTopologyCluster() { }
        #endregion


        #region Attributes
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override UInt16 BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public String FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        [NodeSetting(DisplayName = "Available Endpoints", ReadOnly = true)]
        public List<UInt16> AvailableEndpoints { get { return availableEndpoints; } set { availableEndpoints = value; OnPropertyChanged(nameof(AvailableEndpoints)); } }

        [NodeSetting(DisplayName = "Active Endpoints", ReadOnly = true)]
        public List<UInt16> ActiveEndpoints { get { return activeEndpoints; } set { activeEndpoints = value; OnPropertyChanged(nameof(ActiveEndpoints)); } }
        #endregion


        #region Methods
        protected override void SetAttributeCore(UInt32 attributeId, object value)
        {
            AttributeId attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.AvailableEndpoints:                    
                    AvailableEndpoints = new List<UInt16>();
                    foreach (JValue item in (JArray?)value ?? new JArray())
                    {
                        UInt16 endpoint = item.Value<UInt16>();
                        AvailableEndpoints.Add(endpoint);
                    }
                    break;
                case AttributeId.ActiveEndpoints:                    
                    ActiveEndpoints = new List<UInt16>();
                    foreach (JValue item in (JArray?)value ?? new JArray())
                    {
                        UInt16 endpoint = item.Value<UInt16>();
                        ActiveEndpoints.Add(endpoint);
                    }
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion


        enum AttributeId
        {
            AvailableEndpoints,
            ActiveEndpoints,
        }
    }
}
