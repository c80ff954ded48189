/*
 * Binds the washer-mode cluster ID and display name to ModeBaseCluster with LaundryWasherModeTag
 * tags and ModeBaseStatusCode status codes, so all mode handling comes from that base class and
 * this class only adds its supported revision.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Enums.LaundryWasherMode;
using RenriLia.Matter.Models.Enums.ModeBase;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class LaundryWasherModeCluster : ModeBaseCluster<LaundryWasherModeTag, ModeBaseStatusCode>
    {
        public LaundryWasherModeCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.LaundryWasherMode, "Laundry Washer Mode", attributeValueObjects) { }

        public LaundryWasherModeCluster() { }

        #region Properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        #endregion
    }
}
