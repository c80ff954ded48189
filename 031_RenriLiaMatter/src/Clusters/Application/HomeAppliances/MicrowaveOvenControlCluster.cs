/*
 * Presents a microwave oven's cooking attributes as mostly read-only node properties and offers
 * two device commands. SetAttributeCore converts each incoming attribute to its property type with
 * Convert, which throws on numbers out of range. The supported-watts list also rebuilds the
 * labelled choices of SelectedWattIndex, and later index values point into those choices.
 * SetCookingParameters and AddMoreTime only package their arguments into command objects and pass
 * them to SendDeviceCommand by name; they change no property themselves. FeatureMap is decoded
 * here only for the FeaturesString display.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.MicrowaveOvenControl;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Security.Cryptography;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class MicrowaveOvenControlCluster : ClusterBase
    {
        /// <summary>
        /// Attribute IDs this cluster accepts; SetAttributeCore throws
        /// MatterUnknownAttributeException for any other.
        /// </summary>
        private enum AttributeId
        {
            CookTime = 0x0000,
            MaxCookTime = 0x0001,
            PowerSetting = 0x0002,
            MinPower = 0x0003,
            MaxPower = 0x0004,
            PowerStep = 0x0005,
            SupportWatts = 0x0006,
            SelectedWattIndex = 0x0007,
            WattRating = 0x0008
        }

        #region Features

        /// <summary>
        /// Bit flags read from FeatureMap; for example, FeatureMap 5 sets PWRNUM and PWRLMTS.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Power As Number")]
            PWRNUM = 1 << 0,  // Power specified as a number
            [Description("Power In Watts")]
            WATTS = 1 << 1,   // Power specified in watts
            [Description("Power Number Limits")]
            PWRLMTS = 1 << 2   // Indicates the use of MinPower and MaxPower attributes
        }

        private Features SupportedFeatures => (Features)FeatureMap;

        #endregion

        public MicrowaveOvenControlCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.MicrowaveOvenControl, "Microwave Oven Control", attributeValueObjects)
        {
        }

        public MicrowaveOvenControlCluster() { }

        #region Properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;


        private uint _cookTime;
        /// <summary>
        /// The Second template shows the value as a count of seconds, the same unit that
        /// SetCookingParameters takes as cookTimeSeconds.
        /// </summary>
        [NodeValue(DisplayName = "Cook Time", ReadOnly = true, Template = "Second")]
        public uint CookTime
        {
            get => _cookTime;
            set
            {
                _cookTime = value;
                OnPropertyChanged(nameof(CookTime));
            }
        }

        private uint _maxCookTime;
        [NodeSetting(DisplayName = "Max Cook Time", ReadOnly = true)]
        public uint MaxCookTime
        {
            get => _maxCookTime;
            set
            {
                _maxCookTime = value;
                OnPropertyChanged(nameof(MaxCookTime));
            }
        }

        private byte _powerSetting;
        [NodeValue(DisplayName = "Power Setting", ReadOnly = true, Template = "Label")]
        public byte PowerSetting
        {
            get => _powerSetting;
            set
            {
                _powerSetting = value;
                OnPropertyChanged(nameof(PowerSetting));
            }
        }

        private byte _minPower;
        [NodeSetting(DisplayName = "Min Power", ReadOnly = true)]
        public byte MinPower
        {
            get => _minPower;
            set
            {
                _minPower = value;
                OnPropertyChanged(nameof(MinPower));
            }
        }

        private byte _maxPower;
        [NodeSetting(DisplayName = "Max Power", ReadOnly = true)]
        public byte MaxPower
        {
            get => _maxPower;
            set
            {
                _maxPower = value;
                OnPropertyChanged(nameof(MaxPower));
            }
        }

        private byte _powerStep;
        [NodeSetting(DisplayName = "Power Step", ReadOnly = true)]
        public byte PowerStep
        {
            get => _powerStep;
            set
            {
                _powerStep = value;
                OnPropertyChanged(nameof(PowerStep));
            }
        }

        private List<ushort> _supportWatts = new();
        [NodeSetting(DisplayName = "Support Watts", ReadOnly = true)]
        public List<ushort> SupportWatts
        {
            get => _supportWatts;
            set
            {
                _supportWatts = value;
                OnPropertyChanged(nameof(SupportWatts));
            }
        }

        /// <summary>
        /// Its choices are built from SupportWatts in SetAttributeCore, and its Mode is a position
        /// in that list, not a wattage.
        /// </summary>
        private BOSEnum _selectedWattIndex = new();
        [NodeValue(DisplayName = "Selected Watt Index", ReadOnly = true)]
        public BOSEnum SelectedWattIndex
        {
            get => _selectedWattIndex;
            set
            {
                _selectedWattIndex = value;
                OnPropertyChanged(nameof(SelectedWattIndex));
            }
        }

        private ushort _wattRating;
        [NodeSetting(DisplayName = "Watt Rating", ReadOnly = true)]
        public ushort WattRating
        {
            get => _wattRating;
            set
            {
                _wattRating = value;
                OnPropertyChanged(nameof(WattRating));
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Builds a SetCookingParametersCommand from all five arguments unchanged and sends it
        /// under the name "SetCookingParameters".
        /// </summary>
        [NodeFunction(DisplayName = "Set Cooking Parameters")]
        public void SetCookingParameters(byte cookMode, uint cookTimeSeconds, byte powerSetting, byte wattSettingIndex, bool startAfterSetting)
        {
            var command = new SetCookingParametersCommand(cookMode, cookTimeSeconds, powerSetting, wattSettingIndex, startAfterSetting);
            SendDeviceCommand("SetCookingParameters", command);
        }

        /// <summary>
        /// Wraps the extra seconds in an AddMoreTimeCommand and sends it under the name
        /// "AddMoreTime".
        /// </summary>
        [NodeFunction(DisplayName = "Add More Time")]
        public void AddMoreTime(uint timeToAddSeconds)
        {
            var command = new AddMoreTimeCommand(timeToAddSeconds);
            SendDeviceCommand("AddMoreTime", command);
        }

        #endregion
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.CookTime:
                    // Convert.ToUInt32 returns 0 for null and throws OverflowException for
                    // negative numbers or numbers above the uint range.
                    CookTime = Convert.ToUInt32(value);
                    break;
                case AttributeId.MaxCookTime:
                    MaxCookTime = Convert.ToUInt32(value);
                    break;
                case AttributeId.PowerSetting:
                    // The byte conversions here and below throw OverflowException for values above
                    // 255, such as 300.
                    PowerSetting = Convert.ToByte(value);
                    break;
                case AttributeId.MinPower:
                    MinPower = Convert.ToByte(value);
                    break;
                case AttributeId.MaxPower:
                    MaxPower = Convert.ToByte(value);
                    break;
                case AttributeId.PowerStep:
                    PowerStep = Convert.ToByte(value);
                    break;
                case AttributeId.SupportWatts:
                    // Both lists are rebuilt from scratch. A null value leaves no watt choices,
                    // and a value that is not a JArray makes the cast throw.
                    SupportWatts = new List<ushort>();
                    SelectedWattIndex.StatusValues = new List<EnumItem>();
                    foreach (var wattItem in (JArray)value ?? new JArray())
                    {
                        var val = wattItem.Value<ushort>();
                        // The key is the count before the Add, which is the zero-based position.
                        // For example, [600, 900] yields (0, "600 W") and (1, "900 W"), so
                        // SelectedWattIndex Mode 1 matches "900 W".
                        SelectedWattIndex.StatusValues.Add(new EnumItem(SupportWatts.Count, $"{val} W"));
                        SupportWatts.Add(val);
                    }
                    ForcePropertyChange("SelectedWattIndex");
                    break;
                case AttributeId.SelectedWattIndex:
                    // Stores the raw index without checking it against SupportWatts; a null value
                    // becomes 0, the key of the first watt entry.
                    SelectedWattIndex.Mode = Convert.ToInt32(value);
                    ForcePropertyChange("SelectedWattIndex");
                    break;
                case AttributeId.WattRating:
                    // Throws OverflowException for values above 65535.
                    WattRating = Convert.ToUInt16(value);
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
