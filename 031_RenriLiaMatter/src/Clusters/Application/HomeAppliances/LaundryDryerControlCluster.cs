/*
 * Mirrors a device's dryness-level attributes into node properties. SetAttributeCore turns
 * incoming values into the supported-level list and into the choices and current Mode of
 * SelectedDrynessLevel. The SelectedDrynessLevel setter sends user choices out through
 * WriteAttribute. The supported-levels attribute fills StatusValues, so it has to arrive before a
 * selected level can be shown with a matching label. A Mode of -1 stands for a null attribute in
 * both directions.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Enums.LaundryDryerControl;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class LaundryDryerControlCluster : ClusterBase
    {
        /// <summary>
        /// Attribute IDs handled by SetAttributeCore; any other ID that reaches it raises
        /// MatterUnknownAttributeException.
        /// </summary>
        private enum AttributeId
        {
            SupportedDrynessLevels = 0x0000,
            SelectedDrynessLevels = 0x0001
        }

        public LaundryDryerControlCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.LaundryDryerControl, "Laundry Dryer Control", attributeValueObjects) { }

        public LaundryDryerControlCluster() { }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        private List<DrynessLevelEnum> _supportedDrynessLevels = new List<DrynessLevelEnum>();
        [NodeSetting(DisplayName = "Supported Dryness Levels", ReadOnly = true)]
        public List<DrynessLevelEnum> SupportedDrynessLevels
        {
            get => _supportedDrynessLevels;
            set
            {
                _supportedDrynessLevels = value;
                OnPropertyChanged("SupportedDrynessLevels");
            }
        }

        private BOSEnum _selectedDrynessLevel = new BOSEnum();
        [NodeValue(DisplayName = "Select Dryness Level")]
        public BOSEnum SelectedDrynessLevel
        {
            get => _selectedDrynessLevel;
            // The setter never stores value in the backing field; it only writes the attribute, so
            // the shown Mode changes once SetAttributeCore receives the new value.
            set
            {
                // A negative Mode becomes a null write, the inverse of SetAttributeCore turning
                // null into -1; otherwise Mode 2, for example, is written as byte 2.
                if (value.Mode < 0)
                {
                    WriteAttribute((uint)AttributeId.SelectedDrynessLevels, null);
                }
                else
                {
                    WriteAttribute((uint)AttributeId.SelectedDrynessLevels, (byte)value.Mode);
                }
                
                OnPropertyChanged("SelectedDrynessLevel");
            }
        }

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.SupportedDrynessLevels:
                    // The list and the StatusValues are replaced rather than cleared, so an update
                    // drops every level the device no longer reports.
                    SupportedDrynessLevels = new List<DrynessLevelEnum>();
                    SelectedDrynessLevel.StatusValues = new List<EnumItem>();
                    // A null value yields empty lists, and a non-null value that is not a JArray
                    // makes the cast throw. Example: [0, 2] gives StatusValues keys 0 and 2, each
                    // labelled with its enum description.
                    foreach (var supportItem in (JArray)value ?? new JArray())
                    {
                        var val = supportItem.Value<byte>();
                        var enumValue = (DrynessLevelEnum)val;
                        SelectedDrynessLevel.StatusValues.Add(new EnumItem((int)val, EnumHelper.GetEnumDescription(enumValue)));
                        SupportedDrynessLevels.Add(enumValue);
                    }
                    ForcePropertyChange("SelectedDrynessLevel");
                    break;
                case AttributeId.SelectedDrynessLevels:
                    // Null is stored as -1, meaning no level is selected.
                    SelectedDrynessLevel.Mode = value is not null ? Convert.ToInt32(value) : -1;
                    ForcePropertyChange("SelectedDrynessLevel");
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
