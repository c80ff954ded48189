/*
 * Mirrors a Matter On/Off cluster: the on/off state, the lighting-only attributes (global scene
 * control, on time, off wait time, start-up behaviour) and the on, off, toggle and lighting
 * commands. Setting OnOff sends an On or Off command instead of storing the value; the stored
 * state changes only when the device reports attribute 0. Feature bits from FeatureMap drive
 * filter properties that hide lighting-only settings, and hide On and Toggle on off-only devices.
 * StartUpOnOff maps a null attribute value to ReturnToPrevious in both directions.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.OnOff;
using RenriLia.Matter.Models.Commands.OnOff.Request;
using RenriLia.Matter.Models.Enums.OnOff;
using RenriLia.Matter.Models.MatterMessageModels;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.General
{
    /// <summary>
    /// Matter On/Off Cluster
    /// </summary>
    [Serializable]
    public class OnOffCluster : ClusterBase
    {
        #region Cluster Identifiers
        /// <summary>
        /// The lighting attributes sit in the 0x4000 range, apart from OnOff at 0. Unlisted IDs
        /// throw in SetAttributeCore.
        /// </summary>
        private enum AttributeId
        {
            OnOff = 0x0000,
            GlobalSceneControl = 0x4000,
            OnTime = 0x4001,
            OffWaitTime = 0x4002,
            StartUpOnOff = 0x4003
        }

        /// <summary>
        /// Single-bit flags decoded from FeatureMap; for example 0b101 means LT and OFFONLY.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Lighting")] LT = 1 << 0,
            [Description("Dead Front Behaviour")] DF = 1 << 1,
            [Description("Off Only")] OFFONLY = 1 << 2
        }
        #endregion

        #region Dynamic Properties
        private Features SupportedFeatures => (Features)FeatureMap;
        #endregion

        #region Variables
        private bool _onOff;
        private bool _globalSceneControl;
        private ushort _onTime;
        private ushort _offWaitTime;
        /// <summary>
        /// Its options come from StartUpOnOffEnum, and its Mode is set from device reports in
        /// SetAttributeCore.
        /// </summary>
        private BOSEnum _startUpOnOff = new BOSEnum(typeof(StartUpOnOffEnum));
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of the On/Off cluster.
        /// </summary>
        /// <param name="attributeValueObjects">Optional attribute value objects.</param>
        public OnOffCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.OnOff, "On/Off", attributeValueObjects) { }

        /// <summary>
        /// Creates a new instance of the On/Off cluster.
        /// </summary>
        public OnOffCluster() { }
        #endregion

        #region Node Settings
        [NodeSetting("BOS Supported Cluster Revision", "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 6;

        [NodeSetting("Supported Features", "Info", ReadOnly = true, Description = "Cluster features supported by the device")]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString<Features>(SupportedFeatures);

        [NodeSetting("Cluster Type", "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        [NodeSetting(Hidden = true)]
        public bool SupportsLighting => SupportedFeatures.HasFlag(Features.LT);

        [NodeSetting(Hidden = true)]
        public bool SupportsDeadFront => SupportedFeatures.HasFlag(Features.DF);

        [NodeSetting(Hidden = true)]
        public bool SupportsOffOnly => SupportedFeatures.HasFlag(Features.OFFONLY);

        /// <summary>
        /// The inverse of SupportsOffOnly, so filters that match on true can hide On and Toggle on
        /// off-only devices.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool IsNotOffOnly => !SupportedFeatures.HasFlag(Features.OFFONLY);

        [NodeValue("On/Off", Template = "Device", Description = "Indicates and controls whether the endpoint device is on/off")]
        public bool OnOff
        {
            get => _onOff;
            set
            {
                // Only sends the command; _onOff stays unchanged until the device reports the new
                // state.
                if (value)
                    On();
                else
                    Off();
                OnPropertyChanged(nameof(OnOff));
            }
        }

        [NodeSetting("Global Scene Control", ReadOnly = true, Hidden = true, Description = "Indicates if the device maintains a global scene", FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public bool GlobalSceneControl
        {
            get => _globalSceneControl;
            set
            {
                _globalSceneControl = value;
                OnPropertyChanged(nameof(GlobalSceneControl));
            }
        }

        [NodeSetting("On Time", ReadOnly = true, Hidden = true, Description = "Time in 1/10ths of a second that the device will remain on", FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public ushort OnTime
        {
            get => _onTime;
            set
            {
                _onTime = value;
                OnPropertyChanged(nameof(OnTime));
            }
        }

        [NodeSetting("Off Wait Time", ReadOnly = true, Hidden = true, Description = "Time in 1/10ths of a second to wait before turning on", FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public ushort OffWaitTime
        {
            get => _offWaitTime;
            set
            {
                _offWaitTime = value;
                OnPropertyChanged(nameof(OffWaitTime));
            }
        }

        [NodeSetting("Start Up On/Off", Category = "User Settings", Description = "Startup behavior for the device", FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public BOSEnum StartUpOnOff
        {
            get => _startUpOnOff;
            set
            {
                // ReturnToPrevious is written as null, and any other mode as a byte.
                // SetAttributeCore applies the reverse mapping on reports.
                WriteAttribute((uint)AttributeId.StartUpOnOff, value.Mode == (int)StartUpOnOffEnum.ReturnToPrevious ? null : (byte)value.Mode);
                OnPropertyChanged(nameof(StartUpOnOff));
            }
        }
        #endregion

        #region Node Functions
        /// <summary>
        /// Filtered out on off-only devices.
        /// </summary>
        [NodeFunction("On", FilterPropertyName = nameof(IsNotOffOnly), FilterPropertyValue = true)]
        public void On() => SendDeviceCommand("On");

        [NodeFunction("Off")]
        public void Off() => SendDeviceCommand("Off");

        [NodeFunction("Toggle", FilterPropertyName = nameof(IsNotOffOnly), FilterPropertyValue = true)]
        public void Toggle() => SendDeviceCommand("Toggle");

        [NodeFunction("Off With Effect", "", Hidden = true, FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public void OffWithEffect(EffectIdentifier effectIdentifier, DelayedAllOffEffectVariantEnum effectVariant)
        {
            var command = new OffWithEffectCommand(effectIdentifier, effectVariant);
            SendDeviceCommand("OffWithEffect", command);
        }

        [NodeFunction("On With Recall Global Scene", Hidden = true, FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public void OnWithRecallGlobalScene() => SendDeviceCommand("OnWithRecallGlobalScene");

        /// <summary>
        /// Takes seconds; the device command uses tenths of a second.
        /// </summary>
        [NodeFunction("On With Timed Off", "", "Turns on for the given number of seconds, then off.", FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public void OnWithTimedOff(double onTimeSeconds, double offWaitTimeSeconds)
        {
            // Seconds are scaled to tenths and rounded, so 2.5 s becomes 25. Math.Round rounds
            // halves to even by default, so 0.25 s becomes 2, not 3. The control bitmap is sent
            // with no bits set.
            var command = new OnWithTimedOffCommand(default(OnOffControlBitmap), (ushort)Math.Round(onTimeSeconds * 10d), (ushort)Math.Round(offWaitTimeSeconds * 10d));
            SendDeviceCommand("OnWithTimedOff", command);
        }
        #endregion

        #region Device Interaction
        /// <summary>
        /// Applies a device attribute report without sending anything back to the device.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.OnOff:
                    // Writes the backing field directly, because the OnOff setter would send an On
                    // or Off command.
                    _onOff = Convert.ToBoolean(value);
                    ForcePropertyChange(nameof(OnOff));
                    break;
                case AttributeId.GlobalSceneControl:
                    GlobalSceneControl = Convert.ToBoolean(value);
                    break;
                case AttributeId.OnTime:
                    OnTime = Convert.ToUInt16(value);
                    break;
                case AttributeId.OffWaitTime:
                    OffWaitTime = Convert.ToUInt16(value);
                    break;
                case AttributeId.StartUpOnOff:
                    // A null report means ReturnToPrevious, the value the setter turns back into
                    // null.
                    _startUpOnOff.Mode = value is null ? (int)StartUpOnOffEnum.ReturnToPrevious : Convert.ToInt32(value);
                    ForcePropertyChange(nameof(StartUpOnOff));
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion
    }
}
