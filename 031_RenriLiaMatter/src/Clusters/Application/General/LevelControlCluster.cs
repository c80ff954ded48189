using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Application.Lighting;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models;
using RenriLia.Matter.Models.Bitmaps.LevelControl;
using RenriLia.Matter.Models.Commands.LevelControl.Request;
using RenriLia.Matter.Models.Enums.LevelControl;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenriLia.Matter.Clusters.Application.General
{
    /// <summary>
    /// The server cluster provides an interface for remotely moving a device up or down.
    /// </summary>
    [Serializable]
    public class LevelControlCluster : ClusterBase
    {
        #region Attributes

        /// <summary>
        /// Converts between percent and Matter level units, where 100 percent equals 254.
        /// </summary>
        private const double MatterLevelScaleFactor = 2.54;

        /// <summary>
        /// Device level
        /// </summary>
        private int _level;

        /// <summary>
        /// Indicates whether device is moving up is continuing to update level value scale
        /// </summary>
        private bool _up;

        /// <summary>
        /// Indicates whether device is moving down is continuing to update level value scale
        /// </summary>
        private bool _down;

        /// <summary>
        /// Current level attribute
        /// </summary>
        private byte? _currentLevel;

        /// <summary>
        /// Remaining time attribute
        /// </summary>
        private ushort _remainingTime;

        /// <summary>
        /// Minimum level attribute
        /// </summary>
        private byte _minLevel;

        /// <summary>
        /// Maximum level attribute
        /// </summary>
        private byte _maxLevel;

        /// <summary>
        /// Current frequency attribute
        /// </summary>
        private ushort _currentFrequency;

        /// <summary>
        /// Minimum frequency attribute
        /// </summary>
        private ushort _minFrequency;

        /// <summary>
        /// Maximum frequency attribute
        /// </summary>
        private ushort _maxFrequency;

        /// <summary>
        /// Brighter/Darker step rate in Matter level units
        /// </summary>
        private byte _stepRate;

        /// <summary>
        /// On/Off transition time attribute
        /// </summary>
        private ushort _onOffTransitionTime;

        /// <summary>
        /// On level attribute
        /// </summary>
        private byte? _onLevel;

        /// <summary>
        /// On transition time attribute
        /// </summary>
        private ushort? _onTransitionTime;

        /// <summary>
        /// Off transition time attribute
        /// </summary>
        private ushort? _offTransitionTime;

        /// <summary>
        /// Default move rate attribute
        /// </summary>
        private byte? _defaultMoveRate;

        /// <summary>
        /// Options attribute
        /// </summary>
        private OptionsBitmap _options;

        /// <summary>
        /// Start up current level attribute
        /// </summary>
        private byte? _startUpCurrentLevel;

        /// <summary>
        /// Enumerator of cluster features
        /// </summary>
        [Flags]
        enum Features
        {
            /// <summary>
            /// OnOff
            /// </summary>
            [Description("On/Off")]
            OO = 0x01,

            /// <summary>
            /// Lighting
            /// </summary>
            [Description("Lighting")]
            LT = 0x02,

            /// <summary>
            /// Frequency
            /// </summary>
            [Description("Frequency")]
            FQ = 0x04
        }

        /// <summary>
        /// Gets device supported features
        /// </summary>
        private Features SupportedFeatures => (Features)(int)FeatureMap;
        #endregion


        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LevelControlCluster"/> class. Called by factory.
        /// </summary>
        /// <param name="attributeValueObjects">Attribute values recieved by the commissioner.</param>
        public LevelControlCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.LevelControl, "Level Control", attributeValueObjects)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="LevelControlCluster"/> class. Called by factory.
        /// </summary>
        /// <param name="clusterId">Id of cluster</param>
        /// <param name="name">Name of cluster</param>
        /// <param name="attributeValueObjects">Attribute values recieved by the commissioner.</param>
        public LevelControlCluster(ClusterId clusterId, string name, List<AttributeValueObject> attributeValueObjects)
            : base(clusterId, name, attributeValueObjects)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="LevelControlCluster"/> class. Called by FFD
        /// </summary>
        public LevelControlCluster()
        {
        }
        #endregion

        #region Events

        /// <summary>
        /// Initialize LevelControlCluster parameters.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            // Sets the default step rate to 10 percent per second, stored internally as 25 level
            // units.
            StepRate = 10;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Supported revision for Level Control Cluster
        /// </summary>
        [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 6;

        /// <summary>
        /// Gets supported features as string
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        /// <summary>
        /// Cluster type
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        /// <summary>
        /// Indicates whether cluster supports OnOff
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsOnOff => SupportedFeatures.HasFlag(Features.OO);

        /// <summary>
        /// Indicates whether cluster supports lighting
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsLighting => SupportedFeatures.HasFlag(Features.LT);

        /// <summary>
        /// Indicates whether cluster supports frequency
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsFrequency => SupportedFeatures.HasFlag(Features.FQ);

        /// <summary>
        /// Indicates whether device reports the On/Off transition time attribute
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsOnOffTransitionTime => HasAttribute((uint)AttributeId.OnOffTransitionTime);
        #endregion

        #region NodeSettings
        /// <summary>
        /// Current level of device
        /// </summary>
        [NodeValue(DisplayName = "Current Level", Description = "Indicates current level of device, meaning is device dependent.", Template = "Dimmer")]
        public int Level
        {
            get => _level;
            set
            {
                // The percentage is clamped to 0..100 and then scaled to the 0..254 Matter range,
                // e.g. 50 becomes 127 and 150 is sent as 254. The Level field itself is not
                // changed here; it only updates when the device reports CurrentLevel back.
                var command = new MoveToLevelCommand((byte)Math.Round(Math.Clamp(value, 0, 100) * MatterLevelScaleFactor), OnOffTransitionTime);
                SendDeviceCommand("MoveToLevelWithOnOff", command);
                OnPropertyChanged(nameof(Level));
            }
        }

        /// <summary>
        /// Move up or not
        /// </summary>
        [NodeValue(DisplayName = "Up", Description = "Indicates device moving up.", Template = "Up")]
        public bool Up
        {
            get => _up;
            set
            {
                _up = value;
                OnPropertyChanged(nameof(Up));
                // While the button is held a single move command runs; releasing it sends a stop.
                // Up and Down share the same stop, so releasing either one halts any movement.
                if (_up)
                {
                    // The rate comes in Matter units per second, taken from the user step rate
                    // setting.
                    MoveWithOnOff(MoveMode.Up, _stepRate);
                }
                else
                {
                    StopWithOnOff();
                }
            }
        }

        /// <summary>
        /// Move down or not
        /// </summary>
        [NodeValue(DisplayName = "Down", Description = "Indicates device moving down.", Template = "Down")]
        public bool Down
        {
            get => _down;
            set
            {
                _down = value;
                OnPropertyChanged(nameof(Down));
                if (_down)
                {
                    MoveWithOnOff(MoveMode.Down, _stepRate);
                }
                else
                {
                    StopWithOnOff();
                }
            }
        }

        /// <summary>
        /// Current level attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Current Level", ReadOnly = true, Hidden = true)]
        public byte? CurrentLevel
        {
            get => _currentLevel;
            set
            {
                _currentLevel = value;
                OnPropertyChanged(nameof(CurrentLevel));
            }
        }

        /// <summary>
        /// Remaining time attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Remaining Time", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public ushort RemainingTime
        {
            get => _remainingTime;
            set
            {
                _remainingTime = value;
                OnPropertyChanged(nameof(RemainingTime));
            }
        }

        /// <summary>
        /// Minimum level attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Min Level", ReadOnly = true, Hidden = true)]
        public byte MinLevel
        {
            get => _minLevel;
            set
            {
                _minLevel = value;
                OnPropertyChanged(nameof(MinLevel));
            }
        }

        /// <summary>
        /// Maximum level attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Max Level", ReadOnly = true, Hidden = true)]
        public byte MaxLevel
        {
            get => _maxLevel;
            set
            {
                _maxLevel = value;
                OnPropertyChanged(nameof(MaxLevel));
            }
        }

        /// <summary>
        /// Current frequency attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Current Frequency", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsFrequency), FilterPropertyValue = true)]
        public ushort CurrentFrequency
        {
            get => _currentFrequency;
            set
            {
                _currentFrequency = value;
                OnPropertyChanged(nameof(CurrentFrequency));
            }
        }

        /// <summary>
        /// Minimum frequency attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Min Frequency", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsFrequency), FilterPropertyValue = true)]
        public ushort MinFrequency
        {
            get => _minFrequency;
            set
            {
                _minFrequency = value;
                OnPropertyChanged(nameof(MinFrequency));
            }
        }

        /// <summary>
        /// Maximum frequency attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Max Frequency", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsFrequency), FilterPropertyValue = true)]
        public ushort MaxFrequency
        {
            get => _maxFrequency;
            set
            {
                _maxFrequency = value;
                OnPropertyChanged(nameof(MaxFrequency));
            }
        }

        /// <summary>
        /// Brighter/Darker step size
        /// </summary>
        [NodeSetting(DisplayName = "Brighter/Darker step rate", Description = "Step size rate in percentage of how much brightness should change in 1s with darker/brighter. Note that actual step size might be slightly different due to rounding errors.", Category = "User Settings")]
        public byte StepRate
        {
            // Converting back can differ by one from the value that was set, e.g. 25 / 2.54 = 9.84
            // reads back as 10, while 3 percent is stored as 8 and reads back as 3.
            get => (byte)Math.Round(_stepRate / MatterLevelScaleFactor);
            set
            {
                // The step rate is stored in Matter level units, e.g. 10 percent is stored as 25.
                // Any value above 100 overflows the byte cast, so callers are expected to pass a
                // percentage.
                _stepRate = (byte)Math.Round(value * MatterLevelScaleFactor);
                OnPropertyChanged(nameof(StepRate));
            }
        }
        /// <summary>
        /// On/Off transition time
        /// </summary>
        [NodeSettingAttribute(DisplayName = "On/Off Transition Time", Description = "Time it takes for light to go from one value to the next (in 1/10th second)", Category = "User Settings", FilterPropertyName = nameof(ReportsOnOffTransitionTime), FilterPropertyValue = true)]
        public ushort OnOffTransitionTime
        {
            get => _onOffTransitionTime;
            set
            {
                _onOffTransitionTime = value;
                OnPropertyChanged(nameof(OnOffTransitionTime));
                // Every local change is sent to the device at once, including on each UI edit.
                WriteAttribute((uint)AttributeId.OnOffTransitionTime, value);
            }
        }

        /// <summary>
        /// On level attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "On Level", ReadOnly = true, Hidden = true)]
        public byte? OnLevel
        {
            get => _onLevel;
            set
            {
                _onLevel = value;
                OnPropertyChanged(nameof(OnLevel));
            }
        }

        /// <summary>
        /// On transition time attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "On Transition Time", ReadOnly = true, Hidden = true)]
        public ushort? OnTransitionTime
        {
            get => _onTransitionTime;
            set
            {
                _onTransitionTime = value;
                OnPropertyChanged(nameof(OnTransitionTime));
            }
        }

        /// <summary>
        /// Off transition time attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Off Transition Time", ReadOnly = true, Hidden = true)]
        public ushort? OffTransitionTime
        {
            get => _offTransitionTime;
            set
            {
                _offTransitionTime = value;
                OnPropertyChanged(nameof(OffTransitionTime));
            }
        }

        /// <summary>
        /// Default move rate attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Default Move Rate", ReadOnly = true, Hidden = true)]
        public byte? DefaultMoveRate
        {
            get => _defaultMoveRate;
            set
            {
                _defaultMoveRate = value;
                OnPropertyChanged(nameof(DefaultMoveRate));
            }
        }

        /// <summary>
        /// Options attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Options", ReadOnly = true, Hidden = true)]
        public OptionsBitmap Options
        {
            get => _options;
            set
            {
                _options = value;
                OnPropertyChanged(nameof(Options));
            }
        }

        /// <summary>
        /// Start up current level attribute
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Start Up Current Level", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public byte? StartUpCurrentLevel
        {
            get => _startUpCurrentLevel;
            set
            {
                _startUpCurrentLevel = value;
                // StartUpLevel is derived from this value, so both are raised together to keep the
                // percentage view in step.
                OnPropertyChanged(nameof(StartUpLevel));
                OnPropertyChanged(nameof(StartUpCurrentLevel));
            }
        }

        /// <summary>
        /// Level at which lamp should be at powerup
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Start Up Level", Category = "User Settings", Description = "Level in percent the device powers up at after losing power. Empty keeps the level it had before.", FilterPropertyName = nameof(SupportsLighting), FilterPropertyValue = true)]
        public int? StartUpLevel
        {
            // Rounds back to a percentage, so 102 reads as 40. A raw value above 254 from the
            // device would read above 100.
            get => StartUpCurrentLevel == null ? null : (int)Math.Round(StartUpCurrentLevel.Value / MatterLevelScaleFactor);
            set
            {
                // Null is written through unchanged so the device keeps its previous level after
                // power loss. Otherwise the percentage is clamped and scaled, e.g. 40 is written
                // as 102. The local value only changes once the device reports the attribute back.
                WriteAttribute((uint)AttributeId.StartUpCurrentLevel, value == null ? null : (byte)Math.Round(Math.Clamp(value.Value, 0, 100) * MatterLevelScaleFactor));
                OnPropertyChanged(nameof(StartUpLevel));
            }
        }

        #endregion


        #region NodeFunctions

        /// <summary>
        /// An attempt to move device to value within scale
        /// </summary>
        /// <param name="level">Scale level that device should be moved to</param>
        [NodeFunction(DisplayName = "Move To Level", Hidden = true)]
        public void MoveToLevel(byte level)
        {
            var command = new MoveToLevelCommand(level, OnOffTransitionTime);
            SendDeviceCommand("MoveToLevel", command);
        }

        /// <summary>
        /// An attempt to move device up or down with defined rate
        /// </summary>
        /// <param name="moveMode">Value that determines up/down</param>
        /// <param name="rate">Rate</param>
        [NodeFunction(DisplayName = "Move", Hidden = true)]
        public void Move(MoveMode moveMode, byte rate)
        {
            var command = new MoveCommand(moveMode, rate);
            SendDeviceCommand("Move", command);
        }

        /// <summary>
        /// An attempt to increase or decrease device value by defined step size
        /// </summary>
        /// <param name="stepMode">Value that determines up/down</param>
        /// <param name="stepSize">Size of step</param>
        [NodeFunction(DisplayName = "Step", Hidden = true)]
        public void Step(StepMode stepMode, byte stepSize)
        {
            var command = new StepCommand(stepMode, stepSize, OnOffTransitionTime);
            SendDeviceCommand("Step", command);
        }

        /// <summary>
        /// Sends a message to stop
        /// </summary>
        [NodeFunction(DisplayName = "Stop", Hidden = true)]
        public void Stop()
        {
            var command = new StopCommand();
            SendDeviceCommand("Stop", command);
        }

        /// <summary>
        /// An attempt to move device to value within scale and considering On/Off cluster value
        /// </summary>
        /// <param name="level">Scale level that device should be moved to</param>
        [NodeFunction(DisplayName = "Move To Level With On/Off", Hidden = true)]
        public void MoveToLevelWithOnOff(byte level)
        {
            // The same flag is passed both as the options mask and as the override, so colour
            // temperature follows level only for this command.
            var command = new MoveToLevelCommand(level, OnOffTransitionTime, OptionsBitmap.CoupleColorTempToLevel,
                OptionsBitmap.CoupleColorTempToLevel);
            SendDeviceCommand("MoveToLevelWithOnOff", command);
        }

        /// <summary>
        /// An attempt to move device up or down with defined rate and considering On/Off cluster value
        /// </summary>
        /// <param name="moveMode">Value that determines up/down</param>
        /// <param name="rate">Rate</param>
        [NodeFunction(DisplayName = "Move With On/Off", Hidden = true)]
        public void MoveWithOnOff(MoveMode moveMode, byte rate)
        {
            var command = new MoveCommand(moveMode, rate, OptionsBitmap.CoupleColorTempToLevel,
                OptionsBitmap.CoupleColorTempToLevel);
            SendDeviceCommand("MoveWithOnOff", command);
        }

        /// <summary>
        /// An attempt to increase or decrease device value by defined step size and considering On/Off cluster value
        /// </summary>
        /// <param name="stepMode">Value that determines up/down</param>
        /// <param name="stepSize">Size of step</param>
        [NodeFunction(DisplayName = "Step With On/Off", Hidden = true)]
        public void StepWithOnOff(StepMode stepMode, byte stepSize)
        {
            var command = new StepCommand(stepMode, stepSize, OnOffTransitionTime);
            SendDeviceCommand("StepWithOnOff", command);
        }

        /// <summary>
        /// Sends a message to stop and considering On/Off cluster value
        /// </summary>
        [NodeFunction(DisplayName = "Stop With On Off", Hidden = true)]
        public void StopWithOnOff()
        {
            var command = new StopCommand();
            SendDeviceCommand("StopWithOnOff", command);
        }

        /// <summary>
        /// An attempt to move device to frequency
        /// </summary>
        /// <param name="frequency">Frequency</param>
        [NodeFunction(DisplayName = "Move To Closest Frequency", Hidden = true, FilterPropertyName = nameof(SupportsFrequency), FilterPropertyValue = true)]
        public void MoveToClosestFrequency(ushort frequency)
        {
            var command = new MoveToClosestFrequencyCommand(frequency);
            SendDeviceCommand("MoveToClosestFrequency", command);
        }
        #endregion

        #region SetAttributes
        /// <summary>
        /// Sets attribute of this cluster
        /// </summary>
        /// <param name="attributeId">ID of attribute</param>
        /// <param name="value">New attribute value</param>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.CurrentLevel:
                    CurrentLevel = value == null ? null : Convert.ToByte(value);
                    if (CurrentLevel != null)
                    {
                        // CurrentLevel is reported on the 0..254 Matter scale and mirrored into
                        // Level as a percentage, e.g. 127 / 2.54 = 50. Level's setter is bypassed
                        // here because it would send a command back to the device.
                        _level = (int)Math.Round(CurrentLevel.Value / MatterLevelScaleFactor);
                        // Level is set through its backing field, so the change has to be raised
                        // explicitly for the UI to see the reported value.
                        this.ForcePropertyChange(nameof(Level));
                        // Hotfix to update color RGB value in BOS whenever level value is updated
                        MatterEndpoint.Clusters.OfType<ColorControlCluster>().FirstOrDefault()?.UpdateColorValue();
                    }
                    break;

                case AttributeId.RemainingTime:
                    RemainingTime = Convert.ToUInt16(value);
                    break;

                case AttributeId.MinLevel:
                    MinLevel = Convert.ToByte(value);
                    break;

                case AttributeId.MaxLevel:
                    MaxLevel = Convert.ToByte(value);
                    break;

                case AttributeId.CurrentFrequency:
                    CurrentFrequency = Convert.ToUInt16(value);
                    break;

                case AttributeId.MinFrequency:
                    MinFrequency = Convert.ToUInt16(value);
                    break;

                case AttributeId.MaxFrequency:
                    MaxFrequency = Convert.ToUInt16(value);
                    break;

                case AttributeId.OnOffTransitionTime:
                    // The backing field is written directly because the setter would write the
                    // value straight back to the device, echoing every report.
                    _onOffTransitionTime = Convert.ToUInt16(value);
                    this.ForcePropertyChange(nameof(OnOffTransitionTime));
                    break;

                case AttributeId.OnLevel:
                    OnLevel = value == null ? null : Convert.ToByte(value);
                    break;

                case AttributeId.OnTransitionTime:
                    OnTransitionTime = value == null ? null : Convert.ToUInt16(value);
                    break;

                case AttributeId.OffTransitionTime:
                    OffTransitionTime = value == null ? null : Convert.ToUInt16(value);
                    break;

                case AttributeId.DefaultMoveRate:
                    DefaultMoveRate = value == null ? null : Convert.ToByte(value);
                    break;

                case AttributeId.Options:
                    // The options value is narrowed to a byte before the cast, so only the low
                    // eight bits are kept.
                    Options = (OptionsBitmap)(byte)Convert.ToInt64(value);
                    break;

                case AttributeId.StartUpCurrentLevel:
                    StartUpCurrentLevel = value == null ? null : Convert.ToByte(value);
                    this.ForcePropertyChange(nameof(StartUpLevel));
                    break;

                default:
                    // Attribute ids not listed in AttributeId are refused instead of being
                    // ignored.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion

        #region AttributesAndCommands

        /// <summary>
        /// Enumerator of cluster attributes. All attributes must be listed here.
        /// </summary>
        private enum AttributeId
        {
            /// <summary>
            /// Current level attribute
            /// </summary>
            CurrentLevel,

            /// <summary>
            /// RemainingTime attribute
            /// </summary>
            RemainingTime,

            /// <summary>
            /// Minimum level attribute
            /// </summary>
            MinLevel,

            /// <summary>
            /// Maximum level attribute
            /// </summary>
            MaxLevel,

            /// <summary>
            /// Current frequency attribute
            /// </summary>
            CurrentFrequency,

            /// <summary>
            /// Minimum frequency attribute
            /// </summary>
            MinFrequency,

            /// <summary>
            /// Maximum frequency attribute
            /// </summary>
            MaxFrequency,

            /// <summary>
            /// OnOff transition time attribute
            /// </summary>
            OnOffTransitionTime = 0x0010,

            /// <summary>
            /// On level attribute
            /// </summary>
            OnLevel = 0x0011,

            /// <summary>
            /// On transition time attribute
            /// </summary>
            OnTransitionTime = 0x0012,

            /// <summary>
            /// Off transition time attribute
            /// </summary>
            OffTransitionTime = 0x0013,

            /// <summary>
            /// Default move rate attribute
            /// </summary>
            DefaultMoveRate = 0x0014,

            /// <summary>
            /// Options attribute
            /// </summary>
            Options = 0x0F,

            /// <summary>
            /// Startup level attribute
            /// </summary>
            StartUpCurrentLevel = 0x4000
        }


        #endregion
    }
}
