using System;
using System.Collections.Generic;

using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;

using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [Serializable]
    public class PowerSourceConfigurationCluster : ClusterBase
    {
        List<UInt16> sources = new List<UInt16>();


        #region Construction
        public PowerSourceConfigurationCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.PowerSourceConfiguration, ClusterName.PowerSourceConfiguration, attributeValueObjects) { }
        public PowerSourceConfigurationCluster() { }
        #endregion


        #region Attributes
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override UInt16 BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        [NodeSetting(DisplayName = "Sources", ReadOnly = true)]
        public List<UInt16> Sources { get { return sources; } set { sources = value; OnPropertyChanged(nameof(Sources)); } }
        #endregion


        #region Mathods
        protected override void SetAttributeCore(UInt32 attributeId, object value)
        {
            AttributeId attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.Sources:
                    Sources = new List<UInt16>();
                    foreach (JValue item in (JArray?)value ?? new JArray())
                    {
                        UInt16 source = item.Value<UInt16>();
                        Sources.Add(source);
                    }
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion


        enum AttributeId
        {
            Sources,
        }
    }
}
