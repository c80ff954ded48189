/*
 * Mirrors a device's commissioning window state as three observable, read-only properties and lets
 * a user open or revoke that window by sending device commands. Attribute reports arrive through
 * SetAttributeCore, which maps the numeric attribute ID to a property whose setter stores the
 * value and raises a change notification. Each of the three command methods builds an optional
 * payload and hands it to SendDeviceCommand. None of them touches the local properties, which
 * change only when a report reaches SetAttributeCore.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.AdministratorCommissioning.Request;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [Serializable]
    public class AdministratorCommissioningCluster : ClusterBase
    {
        #region Enums

        /// <summary>
        /// Bit flags reinterpreted from the base FeatureMap; only bit 0x1 has a member, so other
        /// set bits have no name here.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Basic")]
            BC = 0x1
        }

        /// <summary>
        /// Members take the implicit values 0, 1 and 2, which SetAttributeCore matches against
        /// incoming attribute IDs; any other ID falls to the default branch and throws.
        /// </summary>
        private enum AttributeId
        {
            WindowStatus,
            AdminFabricIndex,
            AdminVendorId
        }

        #endregion

        #region Fields

 		private RenriLia.Matter.Models.Enums.AdministratorCommissioning.CommissioningWindowStatusEnum _windowStatus;
		private byte? _adminFabricIndex;
		private ushort? _adminVendorId;
		#endregion

        #region Properties

        /// <summary>
        /// Casts the raw FeatureMap without masking, e.g. a map of 0x1 yields BC.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        public AdministratorCommissioningCluster(List<Models.MatterMessageModels.AttributeValueObject> attributeValueObjects) 
			: base(ClusterId.AdministratorCommissioning, "Administrator Commissioning", attributeValueObjects)
        {
        }

		public AdministratorCommissioningCluster()
		{
		}

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        [NodeSetting(DisplayName = "Window Status", ReadOnly = true)]
        public RenriLia.Matter.Models.Enums.AdministratorCommissioning.CommissioningWindowStatusEnum WindowStatus
        {
            get
            {
                return this._windowStatus;
            }
            set
            {
                this._windowStatus = value;
				// The string passed to OnPropertyChanged must match the property name exactly,
				// here and in the two setters below.
				this.OnPropertyChanged("WindowStatus");
            }
        }
        [NodeSetting(DisplayName = "Admin Fabric Index", ReadOnly = true)]
        public byte? AdminFabricIndex
        {
            get
            {
                return this._adminFabricIndex;
            }
            set
            {
                this._adminFabricIndex = value;
				this.OnPropertyChanged("AdminFabricIndex");
            }
        }
        [NodeSetting(DisplayName = "Admin Vendor Id", ReadOnly = true)]
        public ushort? AdminVendorId
        {
            get
            {
                return this._adminVendorId;
            }
            set
            {
                this._adminVendorId = value;
				this.OnPropertyChanged("AdminVendorId");
            }
        }
		#endregion

		#region Methods

		/// <summary>
		/// Packages the five arguments into a command object and sends it with a timeout value of
		/// 10000; WindowStatus changes only when the device later reports it through
		/// SetAttributeCore.
		/// </summary>
		[NodeFunction(DisplayName = "Open Commissioning Window")]
        public void OpenCommissioningWindow(ushort commissioningTimeoutSeconds, string pakePasscodeVerifier, ushort discriminator, uint iterations, string salt)
        {
			OpenCommissioningWindowCommand command = new OpenCommissioningWindowCommand(commissioningTimeoutSeconds,pakePasscodeVerifier,discriminator,iterations,salt);
            SendDeviceCommand("OpenCommissioningWindow", command, 10000);
        }
        [NodeFunction(DisplayName = "Open Basic Commissioning Window")]
        public void OpenBasicCommissioningWindow(ushort commissioningTimeoutSeconds)
        {
			OpenBasicCommissioningWindowCommand command = new OpenBasicCommissioningWindowCommand(commissioningTimeoutSeconds);
            SendDeviceCommand("OpenBasicCommissioningWindow", command, 10000);
        }
        [NodeFunction(DisplayName = "Revoke Commissioning")]
        public void RevokeCommissioning()
        {
            // Revocation carries no payload, so null is passed where the other two commands pass a
            // command object.
            SendDeviceCommand("RevokeCommissioning", null, 10000);
        }

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
			{
// Convert.ToByte turns a null report into 0, so a missing value becomes the enum member with value
// 0, and a number above 255 throws OverflowException instead of wrapping.
case AttributeId.WindowStatus:					WindowStatus = (RenriLia.Matter.Models.Enums.AdministratorCommissioning.CommissioningWindowStatusEnum)Convert.ToByte(value);					break;
// Unlike WindowStatus, both nullable attributes keep a null report as null instead of converting
// it to 0.
case AttributeId.AdminFabricIndex:					AdminFabricIndex = value == null ? null : Convert.ToByte(value);					break;
case AttributeId.AdminVendorId:					AdminVendorId = value == null ? null : Convert.ToUInt16(value);					break;
                default:
					throw new Exceptions.MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
		#endregion

	}
}
