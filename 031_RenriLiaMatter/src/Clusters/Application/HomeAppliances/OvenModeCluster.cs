/*
 * Binds the oven-mode cluster ID and display name to ModeBaseCluster with OvenModeTag tags and
 * ModeBaseStatusCode status codes, so mode handling comes from that base class and this class only
 * adds its supported revision.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Enums.ModeBase;
using RenriLia.Matter.Models.Enums.OvenMode;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class OvenModeCluster : ModeBaseCluster<OvenModeTag, ModeBaseStatusCode>
    {
        public OvenModeCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.OvenMode, "Oven Mode", attributeValueObjects) { }

        public OvenModeCluster() { }

        #region Properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        #endregion
    }
}
