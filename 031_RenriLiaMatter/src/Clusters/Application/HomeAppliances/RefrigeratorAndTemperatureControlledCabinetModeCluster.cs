/*
 * Binds the refrigerator and temperature-controlled cabinet mode cluster ID and display name to
 * ModeBaseCluster with RefrigeratorAndTemperatureControlledCabinetModeTag tags and
 * ModeBaseStatusCode status codes, so mode handling comes from that base class.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Enums.ModeBase;
using RenriLia.Matter.Models.Enums.RefrigeratorAndTemperatureControlledCabinetMode;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class RefrigeratorAndTemperatureControlledCabinetModeCluster : ModeBaseCluster<RefrigeratorAndTemperatureControlledCabinetModeTag, ModeBaseStatusCode>
    {
        /// <summary>
        /// The attribute list passes straight to the base constructor together with the fixed
        /// cluster ID and display name; this class adds nothing beyond its revision.
        /// </summary>
        public RefrigeratorAndTemperatureControlledCabinetModeCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.RefrigeratorAndTemperatureControlledCabinetMode, "Refrigerator and Temperature Controlled Cabinet Mode", attributeValueObjects) { }

        public RefrigeratorAndTemperatureControlledCabinetModeCluster() { }

        #region Properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        #endregion
    }
}
