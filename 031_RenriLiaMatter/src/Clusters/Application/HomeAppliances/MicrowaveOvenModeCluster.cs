/*
 * Binds the microwave-oven-mode cluster ID and display name to ModeBaseCluster with
 * MicrowaveOvenModeTag tags and ModeBaseStatusCode status codes, so every mode attribute and
 * command is handled by that base class and this class only states its supported revision.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Enums.MicrowaveOvenMode;
using RenriLia.Matter.Models.Enums.ModeBase;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class MicrowaveOvenModeCluster : ModeBaseCluster<MicrowaveOvenModeTag, ModeBaseStatusCode>
    {
        public MicrowaveOvenModeCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.MicrowaveOvenMode, "Microwave Oven Mode", attributeValueObjects) { }

        public MicrowaveOvenModeCluster() { }

        #region Properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        #endregion
    }
}
