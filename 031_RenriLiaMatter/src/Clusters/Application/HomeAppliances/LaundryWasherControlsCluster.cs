/*
 * Exposes a washer's spin and rinse attributes as node properties, showing each group only when
 * FeatureMap carries its flag. SetAttributeCore converts incoming values: the spin-speed label
 * list rebuilds the choices of SpinSpeedCurrent, and the rinse list fills SupportRinses. The
 * current selections update the Mode of the two BOSEnum values. The SpinSpeedCurrent and
 * NumberOfRinses setters send user changes through WriteAttribute without touching their backing
 * fields, so the shown value follows what the device next reports.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.LaundryWasherControls;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class LaundryWasherControlsCluster : ClusterBase
    {
        #region Features

        [Flags]
        private enum Features
        {
            [Description("Spin")]
            SPIN = 1 << 0, // Spin Option
            [Description("Rinse")]
            RINSE = 1 << 1  // Number of Rinse Option
        }

        /// <summary>
        /// Reads the FeatureMap bits as Features; for example, 3 means SPIN and RINSE, and 2 means
        /// RINSE only.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        #endregion

        private enum AttributeId
        {
            SpinSpeeds = 0x0000,
            SpinSpeedCurrent = 0x0001,
            NumberOfRinses = 0x0002,
            SupportRinses = 0x0003,
        }

        public LaundryWasherControlsCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.LaundryWasherControls, "Laundry Washer Controls", attributeValueObjects) { }

        public LaundryWasherControlsCluster() { }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;


        /// <summary>
        /// The filter attributes below use this to hide the spin properties when the SPIN bit is
        /// clear.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsSpin => SupportedFeatures.HasFlag(Features.SPIN);

        private List<string> _spinSpeeds = new();
        [NodeSetting(DisplayName = "Spin Speeds", ReadOnly = true, FilterPropertyName = nameof(SupportsSpin), FilterPropertyValue = true)]
        public List<string> SpinSpeeds
        {
            get => _spinSpeeds;
            set
            {
                _spinSpeeds = value;
                OnPropertyChanged("SpinSpeeds");
            }
        }

        private BOSEnum _spinSpeedCurrent = new BOSEnum();
        [NodeValue(DisplayName = "Spin Speed Current", FilterPropertyName = nameof(SupportsSpin), FilterPropertyValue = true)]
        public BOSEnum SpinSpeedCurrent
        {
            get => _spinSpeedCurrent;
            set
            {
                // A negative Mode becomes a null write, matching the -1 that SetAttributeCore
                // stores for a null attribute; Mode 1 is written as byte 1.
                WriteAttribute((uint)AttributeId.SpinSpeedCurrent, value.Mode >= 0 ? (byte)value.Mode : null);
                OnPropertyChanged("SpinSpeedCurrent");
            }
        }

        /// <summary>
        /// Gates the rinse properties the same way through the RINSE bit.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsRinse => SupportedFeatures.HasFlag(Features.RINSE);

        /// <summary>
        /// Built with NumberOfRinsesEnum, so its choices come from that enum rather than from a
        /// list the device reports.
        /// </summary>
        private BOSEnum _numberOfRinses = new BOSEnum(typeof(NumberOfRinsesEnum));
        [NodeValue(DisplayName = "Number of Rinses", FilterPropertyName = nameof(SupportsRinse), FilterPropertyValue = true)]
        public BOSEnum NumberOfRinses
        {
            get => _numberOfRinses;
            set
            {
                // Unlike SpinSpeedCurrent, this setter has no null case: Mode is always cast to a
                // byte.
                WriteAttribute((uint)AttributeId.NumberOfRinses, (byte)value.Mode);
                OnPropertyChanged("NumberOfRinses");
            }
        }

        private List<NumberOfRinsesEnum> _supportRinses = new();
        [NodeSetting(DisplayName = "Support Rinses", ReadOnly = true, FilterPropertyName = nameof(SupportsRinse), FilterPropertyValue = true)]
        public List<NumberOfRinsesEnum> SupportRinses
        {
            get => _supportRinses;
            set
            {
                _supportRinses = value;
                OnPropertyChanged("SupportRinses");
            }
        }

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.SpinSpeeds:
                    // Speeds are rebuilt from scratch. A null value gives an empty list, and a
                    // value that is not a JArray makes the cast throw.
                    SpinSpeeds = new List<string>();
                    foreach (var speedItem in (JArray)value ?? new JArray())
                    {
                        var val = speedItem.Value<string>();
                        SpinSpeeds.Add(val);
                    }
                    // The new labels go to SpinSpeedCurrent so its choices match the reported
                    // speeds, then the change is pushed out.
                    SpinSpeedCurrent.CreateFromList(SpinSpeeds);
                    ForcePropertyChange("SpinSpeedCurrent");
                    break;
                case AttributeId.SpinSpeedCurrent:
                    // Sets Mode on the existing object rather than through the property setter, so
                    // nothing is written back to the device; null is stored as -1, meaning no
                    // current speed.
                    SpinSpeedCurrent.Mode = value is not null ? Convert.ToInt32(value) : -1;
                    ForcePropertyChange("SpinSpeedCurrent");
                    break;
                case AttributeId.NumberOfRinses:
                    // Writes the field's Mode directly and skips the setter's WriteAttribute.
                    // Convert.ToByte returns 0 for null and throws for numbers outside 0 to 255.
                    _numberOfRinses.Mode = Convert.ToByte(value);
                    ForcePropertyChange("NumberOfRinses");
                    break;
                case AttributeId.SupportRinses:
                    SupportRinses = new List<NumberOfRinsesEnum>();
                    foreach (var rinseItem in (JArray)value ?? new JArray())
                    {
                        // Each element is read as a byte and cast to NumberOfRinsesEnum. Unlike
                        // the spin case, no BOSEnum choices are rebuilt and no forced change is
                        // raised.
                        var enumValue = (NumberOfRinsesEnum)rinseItem.Value<byte>();
                        SupportRinses.Add(enumValue);
                    }
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
