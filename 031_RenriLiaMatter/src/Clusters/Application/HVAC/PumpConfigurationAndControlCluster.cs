/*
 * Models a Matter pump configuration and control cluster as a set of observable properties for the
 * node layer. Device attribute reports enter through SetAttributeCore, which converts each raw
 * value to the property's type and assigns it, raising property-change notices. Events enter
 * through HandleEvent, which only checks that the event ID is known. Limits and measured values
 * are marked ReadOnly. OperationMode and ControlMode are the writable settings: their setters send
 * a write to the device, while their getters show only what the device last reported. The base
 * class FeatureMap decides which feature descriptions FeaturesString lists.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.PumpConfigurationAndControl;
using RenriLia.Matter.Models.Enums.PumpConfigurationAndControl;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.HVAC {
    [Serializable]
    public class PumpConfigurationAndControlCluster : Common.ClusterBase {
        public PumpConfigurationAndControlCluster() : base() { }

        /// <summary>
        /// Passes the cluster ID, the display name and the initial attribute list to ClusterBase.
        /// </summary>
        public PumpConfigurationAndControlCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.PUMP_CONFIG_CONTROL, "Pump Config & Control", attributeValueObjects) { }

        /// <summary>
        /// Bit flags read from FeatureMap. When FeaturesString is read, the Description texts are
        /// passed through EnumHelper.GetFlagsDescriptionsString.
        /// </summary>
        [Flags]
        private enum Features : int {
            [Description("Constant Pressure")]
            PRSCONST = 1 << 0,
            [Description("Compensated Pressure")]
            PRSCOMP = 1 << 1,
            [Description("Constant Flow")]
            FLW = 1 << 2,
            [Description("Constant Speed")]
            SPD = 1 << 3,
            [Description("Constant Temperature")]
            TEMP = 1 << 4,
            [Description("Automatic")]
            AUTO = 1 << 5,
            [Description("Local Operation")]
            LOCAL = 1 << 6 
        }

        /// <summary>
        /// Reinterprets the base class FeatureMap as Features flags. For example, a FeatureMap of
        /// 0x21 is 1 &lt;&lt; 0 plus 1 &lt;&lt; 5, so PRSCONST and AUTO are set. Bits above 1
        /// &lt;&lt; 6 stay in the value but have no named member.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        /// <summary>
        /// Attribute IDs that SetAttributeCore accepts. 0x00 to 0x0C are the Min/Max limits, 0x10
        /// to 0x17 are status and measured values, and 0x20 to 0x22 are settings. IDs in the gaps,
        /// such as 0x0D or 0x18, have no member and reach the default branch, which throws.
        /// </summary>
        private enum AttributeId {
            MaxPressure = 0x00,
            MaxSpeed = 0x01,
            MaxFlow = 0x02,
            MinConstPressure = 0x03,
            MaxConstPressure = 0x04,
            MinCompPressure = 0x05,
            MaxCompPressure = 0x06,
            MinConstSpeed = 0x07,
            MaxConstSpeed = 0x08,
            MinConstFlow = 0x09,
            MaxConstFlow = 0x0A,
            MinConstTemp = 0x0B,
            MaxConstTemp = 0x0C,
            PumpStatus = 0x10,
            EffectiveOperationMode = 0x11,
            EffectiveControlMode = 0x12,
            Capacity = 0x13,
            Speed = 0x14,
            LifetimeRunningHours = 0x15,
            Power = 0x16,
            LifetimeEnergyConsumed = 0x17,
            OperationMode = 0x20,
            ControlMode = 0x21,
            AlarmMask = 0x22
        }

        /// <summary>
        /// Event IDs 0x00 to 0x10, seventeen in all. HandleEvent accepts exactly these and throws
        /// for any other.
        /// </summary>
        private enum EventId {
            SupplyVoltageLow = 0x00,
            SupplyVoltageHigh = 0x01,
            PowerMissingPhase = 0x02,
            SystemPressureLow = 0x03,
            SystemPressureHigh = 0x04,
            DryRunning = 0x05,
            MotorTemperatureHigh = 0x06,
            PumpMotorFatalFailure = 0x07,
            ElectronicTemperatureHigh = 0x08,
            PumpBlocked = 0x09,
            SensorFailure = 0x0A,
            ElectronicNonFatalFailure = 0x0B,
            ElectronicFatalFailure = 0x0C,
            GeneralFault = 0x0D,
            Leakage = 0x0E,
            AirDetection = 0x0F,
            TurbineOperation = 0x10
        }

        /// <summary>
        /// Both objects are created up front because SetAttributeCore sets Mode on the current
        /// object instead of assigning a new one. If either setter were given null, the next report
        /// for that attribute would throw a NullReferenceException.
        /// </summary>
        private BOSEnum _effectiveOperationMode = new BOSEnum(typeof(OperationModeEnum));
        private BOSEnum _effectiveControlMode = new BOSEnum(typeof(ControlModeEnum));
        /// <summary>
        /// Updated only by SetAttributeCore from device reports. The OperationMode and ControlMode
        /// setters never assign these fields, so the getters show the last reported mode, not the
        /// last one written.
        /// </summary>
        private OperationModeEnum _operationMode;
        private ControlModeEnum _controlMode;

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 4;
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        /// <summary>
        /// True when HasAttribute reports attribute 0x10 (PumpStatus). The nine Is... flags below
        /// name this property in FilterPropertyName, with FilterPropertyValue true.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsPumpStatus => HasAttribute((uint)AttributeId.PumpStatus);
        /// <summary>
        /// The limit properties from here through MaxConstTemp all follow one pattern: store the
        /// value, which may be null, and raise OnPropertyChanged under the property's own name.
        /// Pressure and temperature limits are signed short, while speed and flow limits are
        /// unsigned ushort, matching the conversions in SetAttributeCore.
        /// </summary>
        [NodeSetting(DisplayName = "Max Pressure", ReadOnly = true)]
        public short? MaxPressure {
            get => maxPressure;
            set {
                maxPressure = value;
                OnPropertyChanged(nameof(MaxPressure));
            }
        }
        [NodeSetting(DisplayName = "Max Speed", ReadOnly = true)]
        public ushort? MaxSpeed {
            get => maxSpeed;
            set {
                maxSpeed = value;
                OnPropertyChanged(nameof(MaxSpeed));
            }
        }
        [NodeSetting(DisplayName = "Max Flow", ReadOnly = true)]
        public ushort? MaxFlow {
            get => maxFlow;
            set {
                maxFlow = value;
                OnPropertyChanged(nameof(MaxFlow));
            }
        }
        [NodeSetting(DisplayName = "Min Const Pressure", ReadOnly = true)]
        public short? MinConstPressure {
            get => minConstPressure;
            set {
                minConstPressure = value;
                OnPropertyChanged(nameof(MinConstPressure));
            }
        }
        [NodeSetting(DisplayName = "Max Const Pressure", ReadOnly = true)]
        public short? MaxConstPressure {
            get => maxConstPressure;
            set {
                maxConstPressure = value;
                OnPropertyChanged(nameof(MaxConstPressure));
            }
        }
        [NodeSetting(DisplayName = "Min Comp Pressure", ReadOnly = true)]
        public short? MinCompPressure {
            get => minCompPressure;
            set {
                minCompPressure = value;
                OnPropertyChanged(nameof(MinCompPressure));
            }
        }
        [NodeSetting(DisplayName = "Max Comp Pressure", ReadOnly = true)]
        public short? MaxCompPressure {
            get => maxCompPressure;
            set {
                maxCompPressure = value;
                OnPropertyChanged(nameof(MaxCompPressure));
            }
        }
        [NodeSetting(DisplayName = "Min Const Speed", ReadOnly = true)]
        public ushort? MinConstSpeed {
            get => minConstSpeed;
            set {
                minConstSpeed = value;
                OnPropertyChanged(nameof(MinConstSpeed));
            }
        }
        [NodeSetting(DisplayName = "Max Const Speed", ReadOnly = true)]
        public ushort? MaxConstSpeed {
            get => maxConstSpeed;
            set {
                maxConstSpeed = value;
                OnPropertyChanged(nameof(MaxConstSpeed));
            }
        }
        [NodeSetting(DisplayName = "Min Const Flow", ReadOnly = true)]
        public ushort? MinConstFlow {
            get => minConstFlow;
            set {
                minConstFlow = value;
                OnPropertyChanged(nameof(MinConstFlow));
            }
        }
        [NodeSetting(DisplayName = "Max Const Flow", ReadOnly = true)]
        public ushort? MaxConstFlow {
            get => maxConstFlow;
            set {
                maxConstFlow = value;
                OnPropertyChanged(nameof(MaxConstFlow));
            }
        }
        [NodeSetting(DisplayName = "Min Const Temp", ReadOnly = true)]
        public short? MinConstTemp {
            get => minConstTemp;
            set {
                minConstTemp = value;
                OnPropertyChanged(nameof(MinConstTemp));
            }
        }
        [NodeSetting(DisplayName = "Max Const Temp", ReadOnly = true)]
        public short? MaxConstTemp {
            get => maxConstTemp;
            set {
                maxConstTemp = value;
                OnPropertyChanged(nameof(MaxConstTemp));
            }
        }
        /// <summary>
        /// Raises a notice for each derived Is... flag before the bitmap itself. Those flags have
        /// no setters or fields and are computed from pumpStatus on every read, so these notices
        /// are their only change signal.
        /// </summary>
        [NodeValue(DisplayName = "Pump Status", ReadOnly = true, Hidden = true)]
        public PumpStatusBitmap PumpStatus {
            get => pumpStatus;
            set {
                pumpStatus = value;
                OnPropertyChanged(nameof(IsDeviceFault));
                OnPropertyChanged(nameof(IsSupplyFault));
                OnPropertyChanged(nameof(IsSpeedLow));
                OnPropertyChanged(nameof(IsSpeedHigh));
                OnPropertyChanged(nameof(IsLocalOverride));
                OnPropertyChanged(nameof(IsRunning));
                OnPropertyChanged(nameof(IsRemotePressure));
                OnPropertyChanged(nameof(IsRemoteFlow));
                OnPropertyChanged(nameof(IsRemoteTemperature));
                OnPropertyChanged(nameof(PumpStatus));
            }
        }
        /// <summary>
        /// Each flag reads one bit of PumpStatus with HasFlag, and several may be true at once. For
        /// example, a status holding both Running and SpeedHigh makes IsRunning and IsSpeedHigh
        /// true and the other seven false.
        /// </summary>
        [NodeValue(DisplayName = "Pump Status: Device Fault", ReadOnly = true, Description = "The pump reports a fault in the pump itself", FilterPropertyName = nameof(ReportsPumpStatus), FilterPropertyValue = true, Template = "Alert")]
        public bool IsDeviceFault => PumpStatus.HasFlag(PumpStatusBitmap.DeviceFault);
        [NodeValue(DisplayName = "Pump Status: Supply Fault", ReadOnly = true, Description = "The pump reports a fault in the power supply", FilterPropertyName = nameof(ReportsPumpStatus), FilterPropertyValue = true, Template = "Alert")]
        public bool IsSupplyFault => PumpStatus.HasFlag(PumpStatusBitmap.SupplyFault);
        [NodeValue(DisplayName = "Pump Status: Speed Low", ReadOnly = true, Description = "The pump is running at its minimum speed", FilterPropertyName = nameof(ReportsPumpStatus), FilterPropertyValue = true, Template = "Label")]
        public bool IsSpeedLow => PumpStatus.HasFlag(PumpStatusBitmap.SpeedLow);
        [NodeValue(DisplayName = "Pump Status: Speed High", ReadOnly = true, Description = "The pump is running at its maximum speed", FilterPropertyName = nameof(ReportsPumpStatus), FilterPropertyValue = true, Template = "Label")]
        public bool IsSpeedHigh => PumpStatus.HasFlag(PumpStatusBitmap.SpeedHigh);
        [NodeValue(DisplayName = "Pump Status: Local Override", ReadOnly = true, Description = "The pump is being controlled locally and ignores remote commands", FilterPropertyName = nameof(ReportsPumpStatus), FilterPropertyValue = true, Template = "Label")]
        public bool IsLocalOverride => PumpStatus.HasFlag(PumpStatusBitmap.LocalOverride);
        [NodeValue(DisplayName = "Pump Status: Running", ReadOnly = true, Description = "The pump is currently running", FilterPropertyName = nameof(ReportsPumpStatus), FilterPropertyValue = true, Template = "Running")]
        public bool IsRunning => PumpStatus.HasFlag(PumpStatusBitmap.Running);
        [NodeValue(DisplayName = "Pump Status: Remote Pressure", ReadOnly = true, Description = "The pump is controlled by a remote pressure sensor", FilterPropertyName = nameof(ReportsPumpStatus), FilterPropertyValue = true, Template = "Label")]
        public bool IsRemotePressure => PumpStatus.HasFlag(PumpStatusBitmap.RemotePressure);
        [NodeValue(DisplayName = "Pump Status: Remote Flow", ReadOnly = true, Description = "The pump is controlled by a remote flow sensor", FilterPropertyName = nameof(ReportsPumpStatus), FilterPropertyValue = true, Template = "Label")]
        public bool IsRemoteFlow => PumpStatus.HasFlag(PumpStatusBitmap.RemoteFlow);
        [NodeValue(DisplayName = "Pump Status: Remote Temperature", ReadOnly = true, Description = "The pump is controlled by a remote temperature sensor", FilterPropertyName = nameof(ReportsPumpStatus), FilterPropertyValue = true, Template = "Label")]
        public bool IsRemoteTemperature => PumpStatus.HasFlag(PumpStatusBitmap.RemoteTemperature);
        /// <summary>
        /// Replacing the object here raises a notice, but SetAttributeCore does not use this
        /// setter; it changes Mode on the current object instead.
        /// </summary>
        [NodeValue(DisplayName = "Effective Operation Mode", ReadOnly = true)]
        public BOSEnum EffectiveOperationMode {
            get => _effectiveOperationMode;
            set {
                _effectiveOperationMode = value;
                OnPropertyChanged(nameof(EffectiveOperationMode));
            }
        }
        [NodeValue(DisplayName = "Effective Control Mode", ReadOnly = true)]
        public BOSEnum EffectiveControlMode {
            get => _effectiveControlMode;
            set {
                _effectiveControlMode = value;
                OnPropertyChanged(nameof(EffectiveControlMode));
            }
        }
        /// <summary>
        /// Capacity through LifetimeEnergyConsumed hold measured values. Null means the device
        /// reported null or nothing has been received yet.
        /// </summary>
        [NodeValue(DisplayName = "Capacity", ReadOnly = true, Template = "Label")]
        public short? Capacity {
            get => capacity;
            set {
                capacity = value;
                OnPropertyChanged(nameof(Capacity));
            }
        }
        [NodeValue(DisplayName = "Speed", ReadOnly = true, Template = "Label")]
        public ushort? Speed {
            get => speed;
            set {
                speed = value;
                OnPropertyChanged(nameof(Speed));
            }
        }
        [NodeValue(DisplayName = "Lifetime Running Hours", ReadOnly = true, Template = "Hour")]
        public uint? LifetimeRunningHours {
            get => lifetimeRunningHours;
            set {
                lifetimeRunningHours = value;
                OnPropertyChanged(nameof(LifetimeRunningHours));
            }
        }
        [NodeValue(DisplayName = "Power", ReadOnly = true, Template = "Label")]
        public uint? Power {
            get => power;
            set {
                power = value;
                OnPropertyChanged(nameof(Power));
            }
        }
        [NodeValue(DisplayName = "Lifetime Energy Consumed", ReadOnly = true, Template = "Energy [kWh]")]
        public uint? LifetimeEnergyConsumed {
            get => lifetimeEnergyConsumed;
            set {
                lifetimeEnergyConsumed = value;
                OnPropertyChanged(nameof(LifetimeEnergyConsumed));
            }
        }
        /// <summary>
        /// Sends the new mode to the device as a single byte through WriteAttribute and raises a
        /// notice, but leaves _operationMode unchanged. The getter returns the new value only after
        /// the device reports attribute 0x20 back through SetAttributeCore.
        /// </summary>
        [NodeSetting(DisplayName = "Operation Mode")]
        public OperationModeEnum OperationMode {
            get => _operationMode;
            set {
                WriteAttribute((uint)AttributeId.OperationMode, (byte)value);
                OnPropertyChanged(nameof(OperationMode));
            }
        }
        /// <summary>
        /// Same pattern as OperationMode: it writes attribute 0x21 and relies on a later report to
        /// update _controlMode.
        /// </summary>
        [NodeSetting(DisplayName = "Control Mode")]
        public ControlModeEnum ControlMode {
            get => _controlMode;
            set {
                WriteAttribute((uint)AttributeId.ControlMode, (byte)value);
                OnPropertyChanged(nameof(ControlMode));
            }
        }
        /// <summary>
        /// Not nullable, so a null report becomes 0 through Convert.ToInt64, clearing every bit.
        /// </summary>
        [NodeSetting(DisplayName = "Alarm Mask", ReadOnly = true)]
        public long AlarmMask {
            get => alarmMask;
            set {
                alarmMask = value;
                OnPropertyChanged(nameof(AlarmMask));
            }
        }

        /// <summary>
        /// Accepts each known event ID and ignores its data; nothing is stored or raised for any of
        /// them. An ID outside 0x00 to 0x10, for example 0x11, falls to the default branch and
        /// throws MatterUnknownClusterEventException, so callers must expect that exception for
        /// unknown events.
        /// </summary>
        public override void HandleEvent(uint eventId, JToken data) {
            switch ((EventId)eventId) {
                case EventId.SupplyVoltageLow:
                case EventId.SupplyVoltageHigh:
                case EventId.PowerMissingPhase:
                case EventId.SystemPressureLow:
                case EventId.SystemPressureHigh:
                case EventId.DryRunning:
                case EventId.MotorTemperatureHigh:
                case EventId.PumpMotorFatalFailure:
                case EventId.ElectronicTemperatureHigh:
                case EventId.PumpBlocked:
                case EventId.SensorFailure:
                case EventId.ElectronicNonFatalFailure:
                case EventId.ElectronicFatalFailure:
                case EventId.GeneralFault:
                case EventId.Leakage:
                case EventId.AirDetection:
                case EventId.TurbineOperation:
                    break;
                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        /// <summary>
        /// Routes one attribute report by ID to the matching property. Nullable properties get null
        /// when value is null; otherwise Convert narrows the value. A number outside the target
        /// range throws OverflowException, for example 40000 for a short pressure value. Any ID not
        /// in AttributeId throws MatterUnknownAttributeException.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value) {
            switch ((AttributeId)attributeId) {
                case AttributeId.MaxPressure:
                    MaxPressure = value != null ? Convert.ToInt16(value) : null;
                    break;
                case AttributeId.MaxSpeed:
                    MaxSpeed = value != null ? Convert.ToUInt16(value) : null;
                    break;
                case AttributeId.MaxFlow:
                    MaxFlow = value != null ? Convert.ToUInt16(value) : null;
                    break;
                case AttributeId.MinConstPressure:
                    MinConstPressure = value != null ? Convert.ToInt16(value) : null;
                    break;
                case AttributeId.MaxConstPressure:
                    MaxConstPressure = value != null ? Convert.ToInt16(value) : null;
                    break;
                case AttributeId.MinCompPressure:
                    MinCompPressure = value != null ? Convert.ToInt16(value) : null;
                    break;
                case AttributeId.MaxCompPressure:
                    MaxCompPressure = value != null ? Convert.ToInt16(value) : null;
                    break;
                case AttributeId.MinConstSpeed:
                    MinConstSpeed = value != null ? Convert.ToUInt16(value) : null;
                    break;
                case AttributeId.MaxConstSpeed:
                    MaxConstSpeed = value != null ? Convert.ToUInt16(value) : null;
                    break;
                case AttributeId.MinConstFlow:
                    MinConstFlow = value != null ? Convert.ToUInt16(value) : null;
                    break;
                case AttributeId.MaxConstFlow:
                    MaxConstFlow = value != null ? Convert.ToUInt16(value) : null;
                    break;
                case AttributeId.MinConstTemp:
                    MinConstTemp = value != null ? Convert.ToInt16(value) : null;
                    break;
                case AttributeId.MaxConstTemp:
                    MaxConstTemp = value != null ? Convert.ToInt16(value) : null;
                    break;
                case AttributeId.PumpStatus:
                    // Not null-checked, because Convert.ToUInt16 turns null into 0, so a null
                    // report clears every status flag. The ForcePropertyChange calls that follow
                    // repeat the flag notices after the setter has raised its own.
                    PumpStatus = (PumpStatusBitmap)Convert.ToUInt16(value);
                    ForcePropertyChange(nameof(IsDeviceFault));
                    ForcePropertyChange(nameof(IsSupplyFault));
                    ForcePropertyChange(nameof(IsSpeedLow));
                    ForcePropertyChange(nameof(IsSpeedHigh));
                    ForcePropertyChange(nameof(IsLocalOverride));
                    ForcePropertyChange(nameof(IsRunning));
                    ForcePropertyChange(nameof(IsRemotePressure));
                    ForcePropertyChange(nameof(IsRemoteFlow));
                    ForcePropertyChange(nameof(IsRemoteTemperature));
                    break;
                case AttributeId.EffectiveOperationMode:
                    // The setter is bypassed, so its OnPropertyChanged never runs, and the
                    // ForcePropertyChange call that follows stands in for it. A null value becomes
                    // Mode 0 through Convert.ToInt32.
                    EffectiveOperationMode.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(EffectiveOperationMode));
                    break;
                case AttributeId.EffectiveControlMode:
                    EffectiveControlMode.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(EffectiveControlMode));
                    break;
                case AttributeId.Capacity:
                    Capacity = value != null ? Convert.ToInt16(value) : null;
                    break;
                case AttributeId.Speed:
                    Speed = value != null ? Convert.ToUInt16(value) : null;
                    break;
                case AttributeId.LifetimeRunningHours:
                    // Hour and energy counters use uint, so a negative value or one above
                    // 4294967295 throws OverflowException.
                    LifetimeRunningHours = value != null ? Convert.ToUInt32(value) : null;
                    break;
                case AttributeId.Power:
                    Power = value != null ? Convert.ToUInt32(value) : null;
                    break;
                case AttributeId.LifetimeEnergyConsumed:
                    LifetimeEnergyConsumed = value != null ? Convert.ToUInt32(value) : null;
                    break;
                case AttributeId.OperationMode:
                    // Assigns the backing field directly rather than going through the
                    // OperationMode setter, which would write the value back to the device. A null
                    // value becomes mode 0, and a value above 255 throws OverflowException.
                    _operationMode = (OperationModeEnum)Convert.ToByte(value);
                    ForcePropertyChange(nameof(OperationMode));
                    break;
                case AttributeId.ControlMode:
                    _controlMode = (ControlModeEnum)Convert.ToByte(value);
                    ForcePropertyChange(nameof(ControlMode));
                    break;
                case AttributeId.AlarmMask:
                    // Unlike the measured values, a null here is not kept as null; Convert.ToInt64
                    // yields 0.
                    AlarmMask = Convert.ToInt64(value);
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// Backing fields for the properties above. The nullable ones stay null until a report
        /// arrives, while pumpStatus starts with no flags set and alarmMask starts at 0.
        /// </summary>
        private short? maxPressure;
        private ushort? maxSpeed;
        private ushort? maxFlow;
        private short? minConstPressure;
        private short? maxConstPressure;
        private short? minCompPressure;
        private short? maxCompPressure;
        private ushort? minConstSpeed;
        private ushort? maxConstSpeed;
        private ushort? minConstFlow;
        private ushort? maxConstFlow;
        private short? minConstTemp;
        private short? maxConstTemp;
        private PumpStatusBitmap pumpStatus;
        private short? capacity;
        private ushort? speed;
        private uint? lifetimeRunningHours;
        private uint? power;
        private uint? lifetimeEnergyConsumed;
        private long alarmMask;
    }
}
