#region <using directives>

using System;
using System.ComponentModel;
using System.Collections.Generic;

using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.Thermostat;
using RenriLia.Matter.Models.Bitmaps.Thermostat;
using RenriLia.Matter.Models.Bitmaps.OccupancySensing;
using RenriLia.Matter.Models.Commands.Thermostat.Request;
using RenriLia.Matter.Models.Commands.Thermostat.Response;
using RenriLia.Matter.Models.MatterMessageModels;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Models.Structs.Thermostat;

#endregion

namespace RenriLia.Matter.Clusters.Application.HVAC;

//v4.12.2.0

/// <summary>
/// Cluster (ID: 513) for Thermostat.
/// Provides control and monitoring of HVAC system operation, including temperature setpoints, scheduling modes,
/// and various thermostat functions. This cluster implements the basic thermostat functionality and is compatible with
/// Matter's core thermostat cluster requirements.
/// </summary>
[Serializable]
public class ThermostatCluster : ClusterBase
{
    #region <enums>

    /// <summary>
    /// Attribute IDs for <see cref="ThermostatCluster"/>.
    /// </summary>
    /// <remarks>
    /// <para>Nullable attributes return null in the following scenarios:</para>
    /// <list type="bullet">
    /// <item><description>Feature not supported by the thermostat</description></item>
    /// <item><description>Sensor not available or not installed</description></item>
    /// <item><description>Specific device characteristics or capabilities</description></item>
    /// </list>
    /// </remarks>
    private enum AttributeId
    {
        /// <summary>
        /// The local temperature measured at this thermostat in 0.1°C steps. Null if temperature sensor not available.
        /// </summary>
        LocalTemperature = 0x0000,

        /// <summary>
        /// The actually measured outdoor temperature in 0.1°C steps if supported. Null if outdoor temperature sensor not available.
        /// </summary>
        OutdoorTemperature = 0x0001,

        /// <summary>
        /// Whether the space is currently occupied or not (Occupied (true) or Unoccupied (false)). Null if occupancy sensing not supported.
        /// </summary>
        Occupancy = 0x0002,

        /// <summary>
        /// The minimum valid OccupiedHeatingSetpoint value with 0.1°C steps if Heating is supported.
        /// </summary>
        AbsMinHeatSetpointLimit = 0x0003,

        /// <summary>
        /// The maximum valid OccupiedHeatingSetpoint value with 0.1°C steps if Heating is supported.
        /// </summary>
        AbsMaxHeatSetpointLimit = 0x0004,

        /// <summary>
        /// The minimum valid OccupiedCoolingSetpoint value with 0.1°C steps if Cooling is supported.
        /// </summary>
        AbsMinCoolSetpointLimit = 0x0005,

        /// <summary>
        /// The maximum valid OccupiedCoolingSetpoint value with 0.1°C steps if Cooling is supported.
        /// </summary>
        AbsMaxCoolSetpointLimit = 0x0006,

        /// <summary>
        /// The percent cooling demand % (0-100) to satisfy the Occupied, Unoccupied or Standby CoolingSetpoint. Null if cooling not supported or demand not reported.
        /// </summary>
        PICoolingDemand = 0x0007,

        /// <summary>
        /// The percent heating demand % (0-100) to satisfy the Occupied, Unoccupied or Standby HeatingSetpoint. Null if heating not supported or demand not reported.
        /// </summary>
        PIHeatingDemand = 0x0008,

        /// <summary>
        /// Bitmap indicating the HVAC system type configuration. Optional attribute.
        /// </summary>
        HVACSystemTypeConfiguration = 0x0009,

        /// <summary>
        /// Offset in °C in the [−2.5°C, +2.5°C] range which has to be added to the LocalTemperature.
        /// </summary>
        LocalTemperatureCalibration = 0x0010,

        /// <summary>
        /// The cooling mode Setpoint when the room is occupied with 0.1°C steps.
        /// </summary>
        OccupiedCoolingSetpoint = 0x0011,

        /// <summary>
        /// The heating mode Setpoint when the room is occupied with 0.1°C steps.
        /// </summary>
        OccupiedHeatingSetpoint = 0x0012,

        /// <summary>
        /// The cooling mode setpoint when the room is unoccupied.
        /// </summary>
        UnoccupiedCoolingSetpoint = 0x0013,

        /// <summary>
        /// The heating mode setpoint when the room is unoccupied.
        /// </summary>
        UnoccupiedHeatingSetpoint = 0x0014,

        /// <summary>
        /// Limits the minimum configurable setpoint for scene manipulation with 0.1°C steps. Null if minimum heat setpoint limit not supported or not in use.
        /// </summary>
        MinHeatSetpointLimit = 0x0015,

        /// <summary>
        /// Limits the maximum configurable setpoint for scene manipulation with 0.1°C steps. Null if maximum heat setpoint limit not supported or not in use.
        /// </summary>
        MaxHeatSetpointLimit = 0x0016,

        /// <summary>
        /// Limits the minimum configurable setpoint for scene manipulation with 0.1°C steps. Null if minimum cool setpoint limit not supported or not in use.
        /// </summary>
        MinCoolSetpointLimit = 0x0017,

        /// <summary>
        /// Limits the maximum configurable setpoint for scene manipulation with 0.1°C steps. Null if maximum cool setpoint limit not supported or not in use.
        /// </summary>
        MaxCoolSetpointLimit = 0x0018,

        /// <summary>
        /// The minimum difference between the HeatingSetpoint and CoolingSetpoint with 0.1°C steps. Null if thermostat does not support auto mode or MinSetpointDeadBand is not in use.
        /// </summary>
        MinSetpointDeadBand = 0x0019,

        /// <summary>
        /// Determines which sensing data is remote. Bit 0 = LocalTemperature, Bit 1 = OutdoorTemperature, Bit 2 = Occupancy.
        /// </summary>
        RemoteSensing = 0x001A,

        /// <summary>
        /// The control sequences the thermostat supports (heating only, cooling only, or both).
        /// </summary>
        ControlSequenceOfOperation = 0x001B,

        /// <summary>
        /// The current system mode of the thermostat (Off, Auto, Cool, Heat, etc.).
        /// </summary>
        SystemMode = 0x001C,

        /// <summary>
        /// Specifies if any alarms are active in the thermostat.
        /// </summary>
        AlarmMask = 0x001D,

        /// <summary>
        /// The desired running mode of the thermostat (Off, Cool, Heat). Null if the thermostat is not capable of Auto mode.
        /// </summary>
        ThermostatRunningMode = 0x001E,

        /// <summary>
        /// The day that will be considered the start of the week.
        /// </summary>
        StartOfWeek = 0x0020,

        /// <summary>
        /// The total number of transitions per week the thermostat is capable of.
        /// </summary>
        NumberOfWeeklyTransitions = 0x0021,

        /// <summary>
        /// The total number of transitions per day the thermostat is capable of.
        /// </summary>
        NumberOfDailyTransitions = 0x0022,

        /// <summary>
        /// Indicates if a setpoint hold is active. Null if setpoint hold not supported.
        /// </summary>
        TemperatureSetpointHold = 0x0023,

        /// <summary>
        /// Indicates how long a setpoint hold will last, in minutes, or null if indefinite. Null if setpoint hold not supported.
        /// </summary>
        TemperatureSetpointHoldDuration = 0x0024,

        /// <summary>
        /// Bitmap indicating thermostat programming status.
        /// </summary>
        ThermostatProgrammingOperationMode = 0x0025,

        /// <summary>
        /// Read-only attribute indicating the actual state of the HVAC relays.
        /// </summary>
        ThermostatRunningState = 0x0029,

        /// <summary>
        /// List of preset info. Null if presets not supported or MSCH not in use.
        /// </summary>
        Presets = 0x0050,

        /// <summary>
        /// Indicates the source of the last setpoint change. Null if setpoint change source tracking not supported.
        /// </summary>
        SetpointChangeSource = 0x0030,

        /// <summary>
        /// Indicates the amount of the last setpoint change.
        /// </summary>
        SetpointChangeAmount = 0x0031,

        /// <summary>
        /// Indicates the time of the last setpoint change.
        /// </summary>
        SetpointChangeSourceTimestamp = 0x0032,

        /// <summary>
        /// If thermostat is occupied then this is the amount that HeatingSetpoint is adjusted by. Null if not supported or not in use.
        /// </summary>
        OccupiedSetback = 0x0034,

        /// <summary>
        /// The minimum value for OccupiedSetback allowed. Null if not supported or not in use.
        /// </summary>
        OccupiedSetbackMin = 0x0035,

        /// <summary>
        /// The maximum value for OccupiedSetback allowed. Null if not supported or not in use.
        /// </summary>
        OccupiedSetbackMax = 0x0036,

        /// <summary>
        /// If thermostat is unoccupied then this is the amount that HeatingSetpoint is adjusted by. Null if not supported or not in use.
        /// </summary>
        UnoccupiedSetback = 0x0037,

        /// <summary>
        /// The minimum value for UnoccupiedSetback allowed. Null if not supported or not in use.
        /// </summary>
        UnoccupiedSetbackMin = 0x0038,

        /// <summary>
        /// The maximum value for UnoccupiedSetback allowed. Null if not supported or not in use.
        /// </summary>
        UnoccupiedSetbackMax = 0x0039,

        /// <summary>
        /// The temperature delta used to calculate the emergency heat threshold.
        /// </summary>
        EmergencyHeatDelta = 0x003A,

        /// <summary>
        /// The type of air conditioning system. Null if AC cluster not supported.
        /// </summary>
        ACType = 0x0040,

        /// <summary>
        /// The capacity of the air conditioning system. Null if AC cluster not supported.
        /// </summary>
        ACCapacity = 0x0041,

        /// <summary>
        /// The type of refrigerant used in the air conditioning system. Null if AC cluster not supported.
        /// </summary>
        ACRefrigerantType = 0x0042,

        /// <summary>
        /// The type of compressor used in the air conditioning system. Null if AC cluster not supported.
        /// </summary>
        ACCompressorType = 0x0043,

        /// <summary>
        /// Bitmap indicating active AC error conditions. Null if AC cluster not supported.
        /// </summary>
        ACErrorCode = 0x0044,

        /// <summary>
        /// The position of the louver on the air conditioning system. Null if AC cluster not supported.
        /// </summary>
        ACLouverPosition = 0x0045,

        /// <summary>
        /// The temperature of the coil in the air conditioning system. Null if AC cluster not supported.
        /// </summary>
        ACCoilTemperature = 0x0046,

        /// <summary>
        /// The format of the capacity attribute. Null if AC cluster not supported.
        /// </summary>
        ACCapacityFormat = 0x0047,

        /// <summary>
        /// List of preset types. Null if presets not supported by thermostat.
        /// </summary>
        PresetTypes = 0x0048,

        /// <summary>
        /// List of schedule type info. Null if MSCH not supported, no transitions, or thermostat doesn't support presets.
        /// </summary>
        ScheduleTypes = 0x0049,

        /// <summary>
        /// The number of presets the thermostat supports. Null if Presets not supported.
        /// </summary>
        NumberOfPresets = 0x004a,

        /// <summary>
        /// The number of schedules the thermostat supports. Null if MSCH not supported or thermostat doesn't support presets.
        /// </summary>
        NumberOfSchedules = 0x004b,

        /// <summary>
        /// The number of schedule transitions the thermostat supports. Null if MSCH not supported or thermostat doesn't support presets.
        /// </summary>
        NumberOfScheduleTransitions = 0x004c,

        /// <summary>
        /// The number of schedule transitions per day the thermostat supports. Null if MSCH not supported.
        /// </summary>
        NumberOfScheduleTransitionPerDay = 0x004d,

        /// <summary>
        /// The PresetHandle of any currently active presets. Null if Presets not supported or no preset active.
        /// </summary>
        ActivePresetHandle = 0x004e,

        /// <summary>
        /// The ScheduleHandle of any currently active schedules. Null if MSCH not supported, thermostat doesn't support presets, or no schedule active.
        /// </summary>
        ActiveScheduleHandle = 0x004f,

        /// <summary>
        /// List of schedules. Null if MSCH not supported or thermostat doesn't support presets.
        /// </summary>
        Schedules = 0x0051,

        /// <summary>
        /// Indicates when the setpoint hold will expire. Null if setpoint hold not supported or duration is indefinite.
        /// </summary>
        SetpointHoldExpiryTimestamp = 0x0052,
    }

    /// <summary>
    /// Features for <see cref="ThermostatCluster"/>.
    /// </summary>
    [Flags]
    private enum Features
    {
        /// <summary>
        /// This thermostat supports heating.
        /// </summary>
        [Description("Heating")]
        HEAT = 0x0001,

        /// <summary>
        /// This thermostat supports cooling.
        /// </summary>
        [Description("Cooling")]
        COOL = 0x0002,

        /// <summary>
        /// The thermostat supports occupancy.
        /// </summary>
        [Description("Occupancy")]
        OCC = 0x0004,

        /// <summary>
        /// The thermostat supports being configured via a schedule.
        /// </summary>
        [Description("Schedule Configuration")]
        SCH = 0x0008,

        /// <summary>
        /// The thermostat supports “SetBack” functionality.
        /// </summary>
        [Description("Setback")]
        SB = 0x0010,

        /// <summary>
        /// The thermostat supports an “Auto” mode where it can automatically switch between cooling and heating.
        /// </summary>
        [Description("Auto Mode")]
        AUTO = 0x0020,

        /// <summary>
        /// The thermostat does not expose its local temperature.
        /// </summary>
        [Description("Local Temperature Not Exposed")]
        LTNE = 0x0040,

        /// <summary>
        /// The thermostat supports Matter schedule configuration.
        /// </summary>
        [Description("Matter Schedule Configuration")]
        MSCH = 0x0080,

        /// <summary>
        /// If this device exposes support for presets.
        /// </summary>
        [Description("Presets")]
        PRES = 0x0100,
    }

    /// <summary>
    /// Commands that the cluster can respond to.
    /// </summary>
    private enum RespondableCommand
    {
        /// <summary>
        /// Get Weekly Schedule command
        /// </summary>
        GetWeeklySchedule,

        /// <summary>
        /// Get Relay Status Log command
        /// </summary>
        GetRelayStatusLog,
    }

    #endregion

    #region <Fields>

    private float? _localTemperature;
    private float? _outdoorTemperature;
    private OccupancyBitmap _occupancy;
    private float _absMinHeatSetpointLimit;
    private float _absMaxHeatSetpointLimit;
    private float _absMinCoolSetpointLimit;
    private float _absMaxCoolSetpointLimit;
    private byte _piCoolingDemand;
    private byte _piHeatingDemand;
    private HVACSystemTypeBitmap _hvacSystemTypeConfiguration;
    private float _localTemperatureCalibration;
    private float _occupiedCoolingSetpoint;
    private float _occupiedHeatingSetpoint;
    private float _unoccupiedCoolingSetpoint;
    private float _unoccupiedHeatingSetpoint;
    private float _minHeatSetpointLimit;
    private float _maxHeatSetpointLimit;
    private float _minCoolSetpointLimit;
    private float _maxCoolSetpointLimit;
    private float _minSetpointDeadBand;
    private RemoteSensingBitmap _remoteSensing;
    private BOSEnum _controlSequenceOfOperation;
    private BOSEnum _systemMode;
    private AlarmCodeBitmap _alarmMask;
    private BOSEnum _thermostatRunningMode;
    private BOSEnum _startOfWeek;
    private byte _numberOfWeeklyTransitions;
    private byte _numberOfDailyTransitions;
    private BOSEnum _temperatureSetpointHold;
    private ushort? _temperatureSetpointHoldDuration;
    private ProgrammingOperationModeBitmap _thermostatProgrammingOperationMode;
    private RelayStateBitmap _thermostatRunningState;
    private BOSEnum _setpointChangeSource;
    private float? _setpointChangeAmount;
    private uint _setpointChangeSourceTimestamp;
    private float? _occupiedSetback;
    private float? _occupiedSetbackMin;
    private float? _occupiedSetbackMax;
    private float? _unoccupiedSetback;
    private float? _unoccupiedSetbackMin;
    private float? _unoccupiedSetbackMax;
    private float _emergencyHeatDelta;
    private BOSEnum _acType;
    private ushort _acCapacity;
    private BOSEnum _acRefrigerantType;
    private BOSEnum _acCompressorType;
    private ACErrorCodeBitmap _acErrorCode;
    private BOSEnum _acLouverPosition;
    private float? _acCoilTemperature;
    private BOSEnum _acCapacityFormat;
    private List<PresetTypeStruct> _presetTypes;
    private List<ScheduleTypeStruct> _scheduleTypes;
    private byte _numberOfPresets;
    private byte _numberOfSchedules;
    private byte _numberOfScheduleTransitions;
    private byte _numberOfScheduleTransitionPerDay;
    private string _activePresetHandle;
    private string _activeScheduleHandle;
    private List<PresetStruct> _presets;
    private List<ScheduleStruct> _schedules;
    private uint _setpointHoldExpiryTimestamp;

    #endregion

    #region <Constructors>

    /// <summary>
    /// Init.
    /// </summary>
    /// <param name="attributeValueObjects">Attribute object that was dehydrated by the driver.</param>
    public ThermostatCluster(List<AttributeValueObject> attributeValueObjects)
        : base((ClusterId)513, "Thermostat", attributeValueObjects)
    {
        // Lists and handles start empty rather than null, so bound views and the list reports can
        // use them before the first device report.
        PresetTypes = new List<PresetTypeStruct>();
        ScheduleTypes = new List<ScheduleTypeStruct>();
        ActivePresetHandle = string.Empty;
        ActiveScheduleHandle = string.Empty;
        Presets = new List<PresetStruct>();
        Schedules = new List<ScheduleStruct>();

        // Each BOSEnum is created with its enum type up front, because SetAttributeCore only sets
        // Mode on the existing instance and never creates one.
        ControlSequenceOfOperation = new BOSEnum(typeof(ControlSequenceOfOperationEnum));
        // This assigns the field directly because the SystemMode setter would send a write to the
        // device during construction.
        _systemMode = new BOSEnum(typeof(SystemModeEnum));
        ThermostatRunningMode = new BOSEnum(typeof(ThermostatRunningModeEnum));
        StartOfWeek = new BOSEnum(typeof(StartOfWeekEnum));
        TemperatureSetpointHold = new BOSEnum(typeof(TemperatureSetpointHoldEnum));
        SetpointChangeSource = new BOSEnum(typeof(SetpointChangeSourceEnum));
        ACType = new BOSEnum(typeof(ACTypeEnum));
        ACRefrigerantType = new BOSEnum(typeof(ACRefrigerantTypeEnum));
        ACCompressorType = new BOSEnum(typeof(ACCompressorTypeEnum));
        ACLouverPosition = new BOSEnum(typeof(ACLouverPositionEnum));
        ACCapacityFormat = new BOSEnum(typeof(ACCapacityFormatEnum));
    }

    /// <summary>
    /// Parameterless form used when the cluster is built without stored attributes. Its body must
    /// stay in step with the other constructor's initialisation.
    /// </summary>
    public ThermostatCluster()
    {
        PresetTypes = new List<PresetTypeStruct>();
        ScheduleTypes = new List<ScheduleTypeStruct>();
        ActivePresetHandle = string.Empty;
        ActiveScheduleHandle = string.Empty;
        Presets = new List<PresetStruct>();
        Schedules = new List<ScheduleStruct>();

        ControlSequenceOfOperation = new BOSEnum(typeof(ControlSequenceOfOperationEnum));
        // The same direct field assignment as above, to avoid a device write from the setter.
        _systemMode = new BOSEnum(typeof(SystemModeEnum));
        ThermostatRunningMode = new BOSEnum(typeof(ThermostatRunningModeEnum));
        StartOfWeek = new BOSEnum(typeof(StartOfWeekEnum));
        TemperatureSetpointHold = new BOSEnum(typeof(TemperatureSetpointHoldEnum));
        SetpointChangeSource = new BOSEnum(typeof(SetpointChangeSourceEnum));
        ACType = new BOSEnum(typeof(ACTypeEnum));
        ACRefrigerantType = new BOSEnum(typeof(ACRefrigerantTypeEnum));
        ACCompressorType = new BOSEnum(typeof(ACCompressorTypeEnum));
        ACLouverPosition = new BOSEnum(typeof(ACLouverPositionEnum));
        ACCapacityFormat = new BOSEnum(typeof(ACCapacityFormatEnum));
    }

    #endregion

    #region <NodeSettings>
    /// <summary>
    /// The version of this cluster.
    /// </summary>
    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 9;

    /// <summary>
    /// Supported features.
    /// </summary>
    private Features SupportedFeatures => (Features)FeatureMap;

    /// <summary>
    /// Supported features as string.
    /// </summary>
    [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
    public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

    /// <summary>
    /// Cluster type.
    /// </summary>
    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;

    /// <summary>
    /// Indicates if the thermostat supports heating functionality.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsHeating => SupportedFeatures.HasFlag(Features.HEAT);

    /// <summary>
    /// Indicates if the thermostat supports cooling functionality.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsCooling => SupportedFeatures.HasFlag(Features.COOL);

    /// <summary>
    /// Indicates if the thermostat supports occupancy functionality.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsOccupancy => SupportedFeatures.HasFlag(Features.OCC);

    /// <summary>
    /// Indicates if the thermostat supports scheduling.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsScheduleConfiguration => SupportedFeatures.HasFlag(Features.SCH);

    /// <summary>
    /// Indicates if the thermostat supports setback functionality.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsSetback => SupportedFeatures.HasFlag(Features.SB);

    /// <summary>
    /// Indicates if the thermostat supports auto mode.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsAutoMode => SupportedFeatures.HasFlag(Features.AUTO);

    /// <summary>
    /// Indicates if the thermostat supports local temperature not exposed functionality.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsLocalTemperatureNotExposed => SupportedFeatures.HasFlag(Features.LTNE);

    /// <summary>
    /// Indicates if the thermostat supports Matter scheduling.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsMatterScheduleConfiguration => SupportedFeatures.HasFlag(Features.MSCH);

    /// <summary>
    /// Indicates if the thermostat supports presets.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsPresets => SupportedFeatures.HasFlag(Features.PRES);

    /// <summary>
    /// Indicates if both cooling and occupancy features are supported.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsCoolingAndOccupancy => SupportsCooling && SupportsOccupancy;

    /// <summary>
    /// Indicates if both heating and occupancy features are supported.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsHeatingAndOccupancy => SupportsHeating && SupportsOccupancy;

    /// <summary>
    /// Indicates if both setback and occupancy features are supported.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsSetbackAndOccupancy => SupportsSetback && SupportsOccupancy;

    /// <summary>
    /// Indicates if the thermostat reports outdoor temperature.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsOutdoorTemperature => HasAttribute((uint)AttributeId.OutdoorTemperature);

    /// <summary>
    /// Indicates if the thermostat reports running state.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsThermostatRunningState => HasAttribute((uint)AttributeId.ThermostatRunningState);

    /// <summary>
    /// Indicates if the thermostat reports heating running state.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsHeatingRunningState => SupportsHeating && ReportsThermostatRunningState;

    /// <summary>
    /// Indicates if the thermostat reports cooling running state.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsCoolingRunningState => SupportsCooling && ReportsThermostatRunningState;

    /// <summary>
    /// Indicates if the thermostat reports AC error codes.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsACErrorCode => HasAttribute((uint)AttributeId.ACErrorCode);

    /// <summary>
    /// Indicates if the thermostat reports alarm mask.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsAlarmMask => HasAttribute((uint)AttributeId.AlarmMask);

    /// <summary>
    /// Indicates if the thermostat reports minimum heat setpoint limit.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsMinHeatSetpointLimit => SupportsHeating && HasAttribute((uint)AttributeId.MinHeatSetpointLimit);

    /// <summary>
    /// Indicates if the thermostat reports maximum heat setpoint limit.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsMaxHeatSetpointLimit => SupportsHeating && HasAttribute((uint)AttributeId.MaxHeatSetpointLimit);

    /// <summary>
    /// Indicates if the thermostat reports minimum cooling setpoint limit.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsMinCoolSetpointLimit => SupportsCooling && HasAttribute((uint)AttributeId.MinCoolSetpointLimit);

    /// <summary>
    /// Indicates if the thermostat reports maximum cooling setpoint limit.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsMaxCoolSetpointLimit => SupportsCooling && HasAttribute((uint)AttributeId.MaxCoolSetpointLimit);

    /// <summary>
    /// Indicates if the thermostat reports cooling demand.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsPICoolingDemand => SupportsCooling && HasAttribute((uint)AttributeId.PICoolingDemand);

    /// <summary>
    /// Indicates if the thermostat reports heating demand.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsPIHeatingDemand => SupportsHeating && HasAttribute((uint)AttributeId.PIHeatingDemand);

    /// <summary>
    /// Indicates if the thermostat reports local temperature calibration.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsLocalTemperatureCalibration => !SupportsLocalTemperatureNotExposed && HasAttribute((uint)AttributeId.LocalTemperatureCalibration);

    /// <summary>
    /// Indicates if the thermostat reports running mode.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsThermostatRunningMode => SupportsAutoMode && HasAttribute((uint)AttributeId.ThermostatRunningMode);

    /// <summary>
    /// Indicates if the thermostat reports remote sensing.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsRemoteSensing => HasAttribute((uint)AttributeId.RemoteSensing);

    /// <summary>
    /// Indicates if the thermostat reports programming operation mode.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsProgrammingOperationMode => HasAttribute((uint)AttributeId.ThermostatProgrammingOperationMode);

    /// <summary>
    /// Indicates if the thermostat reports setpoint change source.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool ReportsSetpointChangeSource => HasAttribute((uint)AttributeId.SetpointChangeSource);
    #endregion <NodeSettings>

    #region <NodeValues>
    /// <summary>
    /// Indicates whether the thermostat is currently in a heating state.
    /// This is true if either the Heat or HeatStage2 relay states are active.
    /// </summary>
    [NodeValue(DisplayName = "Is Heating", ReadOnly = true, Description = "Indicates if the thermostat is currently heating", FilterPropertyName = nameof(ReportsHeatingRunningState), FilterPropertyValue = true, Template = "Running")]
    public bool IsHeating => ThermostatRunningState.HasFlag(RelayStateBitmap.Heat) || ThermostatRunningState.HasFlag(RelayStateBitmap.HeatStage2);

    /// <summary>
    /// Indicates whether the thermostat is currently in a cooling state.
    /// This is true if either the Cool or CoolStage2 relay states are active.
    /// </summary>
    [NodeValue(DisplayName = "Is Cooling", ReadOnly = true, Description = "Indicates if the thermostat is currently cooling", FilterPropertyName = nameof(ReportsCoolingRunningState), FilterPropertyValue = true, Template = "Running")]
    public bool IsCooling => ThermostatRunningState.HasFlag(RelayStateBitmap.Cool) || ThermostatRunningState.HasFlag(RelayStateBitmap.CoolStage2);

    /// <summary>
    /// Indicates whether the fan is currently running.
    /// This is true if any of the Fan, FanStage2, or FanStage3 relay states are active.
    /// </summary>
    [NodeValue(DisplayName = "Is Fan Running", ReadOnly = true, Description = "Indicates if the fan is currently running", FilterPropertyName = nameof(ReportsThermostatRunningState), FilterPropertyValue = true, Template = "Running")]
    public bool IsFanRunning => ThermostatRunningState.HasFlag(RelayStateBitmap.Fan) || ThermostatRunningState.HasFlag(RelayStateBitmap.FanStage2) || ThermostatRunningState.HasFlag(RelayStateBitmap.FanStage3);

    /// <summary>
    /// Indicates if Initialization alarm is active.
    /// </summary>
    [NodeValue(DisplayName = "Alarm: Initialization", ReadOnly = true, Description = "Initialization alarm is active", FilterPropertyName = nameof(ReportsAlarmMask), FilterPropertyValue = true, Template = "Alert")]
    public bool AlarmInitialization => AlarmMask.HasFlag(AlarmCodeBitmap.Initialization);

    /// <summary>
    /// Indicates if Hardware alarm is active.
    /// </summary>
    [NodeValue(DisplayName = "Alarm: Hardware", ReadOnly = true, Description = "Hardware alarm is active", FilterPropertyName = nameof(ReportsAlarmMask), FilterPropertyValue = true, Template = "Alert")]
    public bool AlarmHardware => AlarmMask.HasFlag(AlarmCodeBitmap.Hardware);

    /// <summary>
    /// Indicates if Self Calibration alarm is active.
    /// </summary>
    [NodeValue(DisplayName = "Alarm: Self Calibration", ReadOnly = true, Description = "Self calibration alarm is active", FilterPropertyName = nameof(ReportsAlarmMask), FilterPropertyValue = true, Template = "Alert")]
    public bool AlarmSelfCalibration => AlarmMask.HasFlag(AlarmCodeBitmap.SelfCalibration);

    /// <summary>
    /// Indicates if local temperature sensor is remote.
    /// </summary>
    [NodeValue(DisplayName = "Remote: Local Temperature", ReadOnly = true, Description = "Local temperature sensor is remote", FilterPropertyName = nameof(ReportsRemoteSensing), FilterPropertyValue = true, Template = "Label")]
    public bool RemoteLocalTemperature => RemoteSensing.HasFlag(RemoteSensingBitmap.LocalTemperature);

    /// <summary>
    /// Indicates if outdoor temperature sensor is remote.
    /// </summary>
    [NodeValue(DisplayName = "Remote: Outdoor Temperature", ReadOnly = true, Description = "Outdoor temperature sensor is remote", FilterPropertyName = nameof(ReportsRemoteSensing), FilterPropertyValue = true, Template = "Label")]
    public bool RemoteOutdoorTemperature => RemoteSensing.HasFlag(RemoteSensingBitmap.OutdoorTemperature);

    /// <summary>
    /// Indicates if occupancy sensor is remote.
    /// </summary>
    [NodeValue(DisplayName = "Remote: Occupancy", ReadOnly = true, Description = "Occupancy sensor is remote", FilterPropertyName = nameof(ReportsRemoteSensing), FilterPropertyValue = true, Template = "Label")]
    public bool RemoteOccupancy => RemoteSensing.HasFlag(RemoteSensingBitmap.Occupancy);

    /// <summary>
    /// Indicates if schedule is active.
    /// </summary>
    [NodeValue(DisplayName = "Schedule Active", ReadOnly = true, Description = "Schedule is currently active", FilterPropertyName = nameof(ReportsProgrammingOperationMode), FilterPropertyValue = true, Template = "Label")]
    public bool ScheduleActive => ThermostatProgrammingOperationMode.HasFlag(ProgrammingOperationModeBitmap.ScheduleActive);

    /// <summary>
    /// Indicates if auto-recovery is enabled.
    /// </summary>
    [NodeValue(DisplayName = "Auto Recovery", ReadOnly = true, Description = "Auto recovery mode is enabled", FilterPropertyName = nameof(ReportsProgrammingOperationMode), FilterPropertyValue = true, Template = "Label")]
    public bool AutoRecovery => ThermostatProgrammingOperationMode.HasFlag(ProgrammingOperationModeBitmap.AutoRecovery);

    /// <summary>
    /// Indicates if economy mode is enabled.
    /// </summary>
    [NodeValue(DisplayName = "Economy Mode", ReadOnly = true, Description = "Economy mode is enabled", FilterPropertyName = nameof(ReportsProgrammingOperationMode), FilterPropertyValue = true, Template = "Label")]
    public bool EconomyMode => ThermostatProgrammingOperationMode.HasFlag(ProgrammingOperationModeBitmap.Economy);

    /// <summary>
    /// Indicates if compressor fail error is active.
    /// </summary>
    [NodeValue(DisplayName = "AC Error: Compressor Fail", ReadOnly = true, Description = "AC compressor failure detected", FilterPropertyName = nameof(ReportsACErrorCode), FilterPropertyValue = true, Template = "Alert")]
    public bool ACErrorCompressorFail => ACErrorCode.HasFlag(ACErrorCodeBitmap.CompressorFail);

    /// <summary>
    /// Indicates if room sensor fail error is active.
    /// </summary>
    [NodeValue(DisplayName = "AC Error: Room Sensor Fail", ReadOnly = true, Description = "AC room sensor failure detected", FilterPropertyName = nameof(ReportsACErrorCode), FilterPropertyValue = true, Template = "Alert")]
    public bool ACErrorRoomSensorFail => ACErrorCode.HasFlag(ACErrorCodeBitmap.RoomSensorFail);

    /// <summary>
    /// Indicates if outdoor sensor fail error is active.
    /// </summary>
    [NodeValue(DisplayName = "AC Error: Outdoor Sensor Fail", ReadOnly = true, Description = "AC outdoor sensor failure detected", FilterPropertyName = nameof(ReportsACErrorCode), FilterPropertyValue = true, Template = "Alert")]
    public bool ACErrorOutdoorSensorFail => ACErrorCode.HasFlag(ACErrorCodeBitmap.OutdoorSensorFail);

    /// <summary>
    /// Indicates if coil sensor fail error is active.
    /// </summary>
    [NodeValue(DisplayName = "AC Error: Coil Sensor Fail", ReadOnly = true, Description = "AC coil sensor failure detected", FilterPropertyName = nameof(ReportsACErrorCode), FilterPropertyValue = true, Template = "Alert")]
    public bool ACErrorCoilSensorFail => ACErrorCode.HasFlag(ACErrorCodeBitmap.CoilSensorFail);

    /// <summary>
    /// Indicates if fan fail error is active.
    /// </summary>
    [NodeValue(DisplayName = "AC Error: Fan Fail", ReadOnly = true, Description = "AC fan failure detected", FilterPropertyName = nameof(ReportsACErrorCode), FilterPropertyValue = true, Template = "Alert")]
    public bool ACErrorFanFail => ACErrorCode.HasFlag(ACErrorCodeBitmap.FanFail);

    /// <summary>
    /// Current room temperature measured by the thermostat.
    /// </summary>
    [NodeValue(DisplayName = "Local Temperature", ReadOnly = true, Description = "Current room temperature measured by the thermostat", Template = "Temperature [°C]")]
    public float? LocalTemperature
    {
        get => _localTemperature;
        set
        {
            _localTemperature = value;
            OnPropertyChanged(nameof(LocalTemperature));
        }
    }

    /// <summary>
    /// Current outdoor temperature measured by the thermostat if available.
    /// </summary>
    [NodeValue(DisplayName = "Outdoor Temperature", ReadOnly = true, Description = "Current outdoor temperature if available", FilterPropertyName = nameof(ReportsOutdoorTemperature), FilterPropertyValue = true, Template = "Temperature [°C]")]
    public float? OutdoorTemperature
    {
        get => _outdoorTemperature;
        set
        {
            _outdoorTemperature = value;
            OnPropertyChanged(nameof(OutdoorTemperature));
        }
    }

    /// <summary>
    /// Indicates if the thermostat detects occupancy in the space.
    /// </summary>
    [NodeValue(DisplayName = "Occupancy", ReadOnly = true, Description = "Indicates if the space is currently occupied", Hidden = true, FilterPropertyName = nameof(SupportsOccupancy), FilterPropertyValue = true)]
    public OccupancyBitmap Occupancy
    {
        get => _occupancy;
        set
        {
            _occupancy = value;

            // IsOccupied is computed from this bitmap and has no setter of its own, so its change
            // is raised here.
            OnPropertyChanged(nameof(IsOccupied));
            OnPropertyChanged(nameof(Occupancy));
        }
    }

    /// <summary>
    /// Indicates if the thermostat detects occupancy in the space.
    /// </summary>
    [NodeValue(DisplayName = "Is Occupied", ReadOnly = true, Description = "Indicates if the space is currently occupied", FilterPropertyName = nameof(SupportsOccupancy), FilterPropertyValue = true, Template = "Occupied/Vacant")]
    public bool IsOccupied => Occupancy.HasFlag(OccupancyBitmap.Occupied);

    /// <summary>
    /// Absolute minimum heating setpoint defined for the device.
    /// </summary>
    [NodeSetting(DisplayName = "Abs Min Heat Setpoint Limit", ReadOnly = true, Hidden = true, Description = "Absolute minimum heating setpoint")]
    public float AbsMinHeatSetpointLimit
    {
        get => _absMinHeatSetpointLimit;
        set
        {
            _absMinHeatSetpointLimit = value;
            OnPropertyChanged(nameof(AbsMinHeatSetpointLimit));
        }
    }

    /// <summary>
    /// Absolute maximum heating setpoint defined for the device.
    /// </summary>
    [NodeSetting(DisplayName = "Abs Max Heat Setpoint Limit", ReadOnly = true, Hidden = true, Description = "Absolute maximum heating setpoint")]
    public float AbsMaxHeatSetpointLimit
    {
        get => _absMaxHeatSetpointLimit;
        set
        {
            _absMaxHeatSetpointLimit = value;
            OnPropertyChanged(nameof(AbsMaxHeatSetpointLimit));
        }
    }

    /// <summary>
    /// Absolute minimum cooling setpoint defined for the device.
    /// </summary>
    [NodeSetting(DisplayName = "Abs Min Cool Setpoint Limit", ReadOnly = true, Hidden = true, Description = "Absolute minimum cooling setpoint")]
    public float AbsMinCoolSetpointLimit
    {
        get => _absMinCoolSetpointLimit;
        set
        {
            _absMinCoolSetpointLimit = value;
            OnPropertyChanged(nameof(AbsMinCoolSetpointLimit));
        }
    }

    /// <summary>
    /// Absolute maximum cooling setpoint defined for the device.
    /// </summary>
    [NodeSetting(DisplayName = "Abs Max Cool Setpoint Limit", ReadOnly = true, Hidden = true, Description = "Absolute maximum cooling setpoint")]
    public float AbsMaxCoolSetpointLimit
    {
        get => _absMaxCoolSetpointLimit;
        set
        {
            _absMaxCoolSetpointLimit = value;
            OnPropertyChanged(nameof(AbsMaxCoolSetpointLimit));
        }
    }

    /// <summary>
    /// Current cooling demand percentage (0-100).
    /// </summary>
    [NodeValue(DisplayName = "% Cooling Demand", ReadOnly = true, Description = "Cooling demand percentage (0-100)", FilterPropertyName = nameof(ReportsPICoolingDemand), FilterPropertyValue = true, Template = "Percent [%]")]
    public byte PICoolingDemand
    {
        get => _piCoolingDemand;
        set
        {
            _piCoolingDemand = value;
            OnPropertyChanged(nameof(PICoolingDemand));
        }
    }

    /// <summary>
    /// Current heating demand percentage (0-100).
    /// </summary>
    [NodeValue(DisplayName = "% Heating Demand", ReadOnly = true, Description = "Heating demand percentage (0-100)", FilterPropertyName = nameof(ReportsPIHeatingDemand), FilterPropertyValue = true, Template = "Percent [%]")]
    public byte PIHeatingDemand
    {
        get => _piHeatingDemand;
        set
        {
            _piHeatingDemand = value;
            OnPropertyChanged(nameof(PIHeatingDemand));
        }
    }

    /// <summary>
    /// Bitmap indicating the HVAC system type configuration.
    /// </summary>
    [NodeSetting(DisplayName = "HVAC System Type Configuration", ReadOnly = true, Description = "HVAC system type configuration", Hidden = true)]
    public HVACSystemTypeBitmap HVACSystemTypeConfiguration
    {
        get => _hvacSystemTypeConfiguration;
        set
        {
            _hvacSystemTypeConfiguration = value;
            OnPropertyChanged(nameof(HVACSystemTypeConfiguration));
        }
    }

    /// <summary>
    /// Temperature calibration offset applied to the local temperature measurement.
    /// Range: [−2.5°C, +2.5°C] in 0.1°C steps.
    /// </summary>
    [NodeSetting(DisplayName = "Local Temperature Calibration", Description = "Offset applied to the measured temperature to correct a badly placed sensor, in degrees Celsius", Category = "User Settings", FilterPropertyName = nameof(ReportsLocalTemperatureCalibration), FilterPropertyValue = true)]
    public float LocalTemperatureCalibration
    {
        get => _localTemperatureCalibration;
        // This setter both stores and writes. Unlike the setpoints it scales by 10, because
        // calibration travels in tenths of a degree. Example: 1.5 becomes 15 and -0.25 truncates
        // to -2.
        set
        {
            _localTemperatureCalibration = value;
            OnPropertyChanged(nameof(LocalTemperatureCalibration));

            //Multiplying by 10 to set in tenth Celsius values
            var _value = (long)(value * 10);
            WriteAttribute((uint)AttributeId.LocalTemperatureCalibration, _value);
        }
    }

    /// <summary>
    /// Cooling mode setpoint when room is occupied in degrees Celsius.
    /// </summary>
    [NodeValue(DisplayName = "Occupied Cooling Setpoint", Description = "Cooling setpoint when occupied", FilterPropertyName = nameof(SupportsCooling), FilterPropertyValue = true, Template = "Temperature Setpoint [°C]")]
    public float OccupiedCoolingSetpoint
    {
        get => _occupiedCoolingSetpoint;
        // This does not store the value locally. The backing field changes only when the device
        // reports OccupiedCoolingSetpoint back through SetAttributeCore, so the getter shows the
        // old value until then. The cast truncates toward zero rather than rounding. Example: 21.5
        // becomes 2150 hundredths.
        set
        {
            //Multiplying by 100f to make the data type to int
            long _value = (long)(value * 100f);
            WriteAttribute((uint)AttributeId.OccupiedCoolingSetpoint, _value);
            OnPropertyChanged(nameof(OccupiedCoolingSetpoint));
        }
    }

    /// <summary>
    /// Heating mode setpoint when room is occupied in degrees Celsius.
    /// </summary>
    [NodeValue(DisplayName = "Occupied Heating Setpoint", Description = "Heating setpoint when occupied", FilterPropertyName = nameof(SupportsHeating), FilterPropertyValue = true, Template = "Temperature Setpoint [°C]")]
    public float OccupiedHeatingSetpoint
    {
        get => _occupiedHeatingSetpoint;
        set
        {
            long _value = (long)(value * 100f);
            WriteAttribute((uint)AttributeId.OccupiedHeatingSetpoint, _value);
            OnPropertyChanged(nameof(OccupiedHeatingSetpoint));
        }
    }

    /// <summary>
    /// Cooling mode setpoint when room is unoccupied in degrees Celsius.
    /// </summary>
    [NodeValue(DisplayName = "Unoccupied Cooling Setpoint", Description = "Cooling setpoint when unoccupied", FilterPropertyName = nameof(SupportsCoolingAndOccupancy), FilterPropertyValue = true, Template = "Temperature Setpoint [°C]")]
    public float UnoccupiedCoolingSetpoint
    {
        get => _unoccupiedCoolingSetpoint;
        set
        {
            long _value = (long)(value * 100f);
            WriteAttribute((uint)AttributeId.UnoccupiedCoolingSetpoint, _value);
            OnPropertyChanged(nameof(UnoccupiedCoolingSetpoint));
        }
    }

    /// <summary>
    /// Heating mode setpoint when room is unoccupied in degrees Celsius.
    /// </summary>
    [NodeValue(DisplayName = "Unoccupied Heating Setpoint", Description = "Heating setpoint when unoccupied", FilterPropertyName = nameof(SupportsHeatingAndOccupancy), FilterPropertyValue = true, Template = "Temperature Setpoint [°C]")]
    public float UnoccupiedHeatingSetpoint
    {
        get => _unoccupiedHeatingSetpoint;
        set
        {
            long _value = (long)(value * 100f);
            WriteAttribute((uint)AttributeId.UnoccupiedHeatingSetpoint, _value);
            OnPropertyChanged(nameof(UnoccupiedHeatingSetpoint));
        }
    }

    /// <summary>
    /// Minimum heating setpoint limit for setpoint manipulation.
    /// </summary>
    [NodeSetting(DisplayName = "Min Heat Setpoint Limit", ReadOnly = true, Description = "Minimum configurable heating setpoint", FilterPropertyName = nameof(ReportsMinHeatSetpointLimit), FilterPropertyValue = true)]
    public float MinHeatSetpointLimit
    {
        get => _minHeatSetpointLimit;
        set
        {
            _minHeatSetpointLimit = value;
            OnPropertyChanged(nameof(MinHeatSetpointLimit));
        }
    }

    /// <summary>
    /// Maximum heating setpoint limit for setpoint manipulation.
    /// </summary>
    [NodeSetting(DisplayName = "Max Heat Setpoint Limit", ReadOnly = true, Description = "Maximum configurable heating setpoint", FilterPropertyName = nameof(ReportsMaxHeatSetpointLimit), FilterPropertyValue = true)]
    public float MaxHeatSetpointLimit
    {
        get => _maxHeatSetpointLimit;
        set
        {
            _maxHeatSetpointLimit = value;
            OnPropertyChanged(nameof(MaxHeatSetpointLimit));
        }
    }

    /// <summary>
    /// Minimum cooling setpoint limit for setpoint manipulation.
    /// </summary>
    [NodeSetting(DisplayName = "Min Cool Setpoint Limit", ReadOnly = true, Description = "Minimum configurable cooling setpoint", FilterPropertyName = nameof(ReportsMinCoolSetpointLimit), FilterPropertyValue = true)]
    public float MinCoolSetpointLimit
    {
        get => _minCoolSetpointLimit;
        set
        {
            _minCoolSetpointLimit = value;
            OnPropertyChanged(nameof(MinCoolSetpointLimit));
        }
    }

    /// <summary>
    /// Maximum cooling setpoint limit for setpoint manipulation.
    /// </summary>
    [NodeSetting(DisplayName = "Max Cool Setpoint Limit", ReadOnly = true, Description = "Maximum configurable cooling setpoint", FilterPropertyName = nameof(ReportsMaxCoolSetpointLimit), FilterPropertyValue = true)]
    public float MaxCoolSetpointLimit
    {
        get => _maxCoolSetpointLimit;
        set
        {
            _maxCoolSetpointLimit = value;
            OnPropertyChanged(nameof(MaxCoolSetpointLimit));
        }
    }

    /// <summary>
    /// Minimum difference between heating and cooling setpoints.
    /// </summary>
    [NodeSetting(DisplayName = "Min Setpoint Dead Band", ReadOnly = true, Description = "Minimum difference between heating and cooling setpoints", Hidden = true, FilterPropertyName = nameof(SupportsAutoMode), FilterPropertyValue = true)]
    public float MinSetpointDeadBand
    {
        get => _minSetpointDeadBand;
        set
        {
            _minSetpointDeadBand = value;
            OnPropertyChanged(nameof(MinSetpointDeadBand));
        }
    }

    /// <summary>
    /// Bitmap indicating which sensors are remote.
    /// </summary>
    [NodeSetting(DisplayName = "Remote Sensing", ReadOnly = true, Description = "Indicates which sensors are remote", Hidden = true)]
    public RemoteSensingBitmap RemoteSensing
    {
        get => _remoteSensing;
        set
        {
            _remoteSensing = value;

            // The three Remote* flags are derived from this bitmap and are refreshed with it.
            OnPropertyChanged(nameof(RemoteLocalTemperature));
            OnPropertyChanged(nameof(RemoteOutdoorTemperature));
            OnPropertyChanged(nameof(RemoteOccupancy));
            OnPropertyChanged(nameof(RemoteSensing));
        }
    }

    /// <summary>
    /// Control sequence of operation.
    /// </summary>
    [NodeValue(DisplayName = "Control Sequence of Operation", ReadOnly = true, Description = "Supported control sequences (heating only, cooling only, or both)", Hidden = true)]
    public BOSEnum ControlSequenceOfOperation
    {
        get => _controlSequenceOfOperation;
        set
        {
            _controlSequenceOfOperation = value;
            OnPropertyChanged(nameof(ControlSequenceOfOperation));
        }
    }

    /// <summary>
    /// Current system operating mode.
    /// </summary>
    [NodeValue(DisplayName = "System Mode", Description = "Current operating mode of the thermostat")]
    public BOSEnum SystemMode
    {
        get => _systemMode;
        // This does not assign _systemMode. It sends value.Mode to the device, and the local enum
        // is updated when the device reports SystemMode back.
        set
        {
            WriteAttribute((uint)AttributeId.SystemMode, value.Mode);
            OnPropertyChanged(nameof(SystemMode));
        }
    }

    /// <summary>
    /// Bitmap indicating active alarms.
    /// </summary>
    [NodeSetting(DisplayName = "Alarm Mask", ReadOnly = true, Description = "Active alarm conditions", Hidden = true)]
    public AlarmCodeBitmap AlarmMask
    {
        get => _alarmMask;
        set
        {
            _alarmMask = value;

            // The Alarm* flags read this mask and have no backing fields.
            OnPropertyChanged(nameof(AlarmInitialization));
            OnPropertyChanged(nameof(AlarmHardware));
            OnPropertyChanged(nameof(AlarmSelfCalibration));
            OnPropertyChanged(nameof(AlarmMask));
        }
    }

    /// <summary>
    /// Current thermostat running mode (Off, Heat, Cool).
    /// </summary>
    [NodeValue(DisplayName = "Thermostat Running Mode", ReadOnly = true, Description = "Current running mode (Off, Heat, or Cool)", FilterPropertyName = nameof(ReportsThermostatRunningMode), FilterPropertyValue = true)]
    public BOSEnum ThermostatRunningMode
    {
        get => _thermostatRunningMode;
        set
        {
            _thermostatRunningMode = value;
            OnPropertyChanged(nameof(ThermostatRunningMode));
        }
    }

    /// <summary>
    /// Day that the week starts for scheduling purposes.
    /// </summary>
    [NodeSetting(DisplayName = "Start of Week", ReadOnly = true, Description = "Day that the week starts for scheduling", Hidden = true, FilterPropertyName = nameof(SupportsScheduleConfiguration), FilterPropertyValue = true)]
    public BOSEnum StartOfWeek
    {
        get => _startOfWeek;
        set
        {
            _startOfWeek = value;
            OnPropertyChanged(nameof(StartOfWeek));
        }
    }

    /// <summary>
    /// Maximum number of transitions allowed per week in the currently active schedule.
    /// </summary>
    [NodeSetting(DisplayName = "Number of Weekly Transitions", ReadOnly = true, Description = "Maximum number of transitions per week", Hidden = true, FilterPropertyName = nameof(SupportsScheduleConfiguration), FilterPropertyValue = true)]
    public byte NumberOfWeeklyTransitions
    {
        get => _numberOfWeeklyTransitions;
        set
        {
            _numberOfWeeklyTransitions = value;
            OnPropertyChanged(nameof(NumberOfWeeklyTransitions));
        }
    }

    /// <summary>
    /// Maximum number of transitions allowed per day in the currently active schedule.
    /// </summary>
    [NodeSetting(DisplayName = "Number of Daily Transitions", ReadOnly = true, Description = "Maximum number of transitions per day", Hidden = true, FilterPropertyName = nameof(SupportsScheduleConfiguration), FilterPropertyValue = true)]
    public byte NumberOfDailyTransitions
    {
        get => _numberOfDailyTransitions;
        set
        {
            _numberOfDailyTransitions = value;
            OnPropertyChanged(nameof(NumberOfDailyTransitions));
        }
    }

    /// <summary>
    /// Indicates if a setpoint hold is active.
    /// </summary>
    [NodeSetting(DisplayName = "Temperature Setpoint Hold", ReadOnly = true, Description = "Indicates if setpoint hold is active", Hidden = true)]
    public BOSEnum TemperatureSetpointHold
    {
        get => _temperatureSetpointHold;
        set
        {
            _temperatureSetpointHold = value;
            OnPropertyChanged(nameof(TemperatureSetpointHold));
        }
    }

    /// <summary>
    /// Duration of setpoint hold in minutes.
    /// </summary>
    [NodeSetting(DisplayName = "Temperature Setpoint Hold Duration", ReadOnly = true, Description = "Duration of setpoint hold in minutes", Hidden = true)]
    public ushort? TemperatureSetpointHoldDuration
    {
        get => _temperatureSetpointHoldDuration;
        set
        {
            _temperatureSetpointHoldDuration = value;
            OnPropertyChanged(nameof(TemperatureSetpointHoldDuration));
        }
    }

    /// <summary>
    /// Bitmap indicating programming operation mode.
    /// </summary>
    [NodeSetting(DisplayName = "Thermostat Programming Operation Mode", ReadOnly = true, Description = "Programming operation mode settings", Hidden = true)]
    public ProgrammingOperationModeBitmap ThermostatProgrammingOperationMode
    {
        get => _thermostatProgrammingOperationMode;
        set
        {
            _thermostatProgrammingOperationMode = value;

            // ScheduleActive, AutoRecovery and EconomyMode are derived from this bitmap.
            OnPropertyChanged(nameof(ScheduleActive));
            OnPropertyChanged(nameof(AutoRecovery));
            OnPropertyChanged(nameof(EconomyMode));
            OnPropertyChanged(nameof(ThermostatProgrammingOperationMode));
        }
    }

    /// <summary>
    /// Current state of HVAC relays.
    /// </summary>
    [NodeSetting(DisplayName = "Thermostat Running State", ReadOnly = true, Description = "Current state of HVAC relays", Hidden = true)]
    public RelayStateBitmap ThermostatRunningState
    {
        get => _thermostatRunningState;
        set
        {
            _thermostatRunningState = value;

            // IsHeating, IsCooling and IsFanRunning read these relay bits. Any one of the staged
            // relays counts as running.
            OnPropertyChanged(nameof(IsHeating));
            OnPropertyChanged(nameof(IsCooling));
            OnPropertyChanged(nameof(IsFanRunning));
            OnPropertyChanged(nameof(ThermostatRunningState));
        }
    }

    /// <summary>
    /// Source of the last setpoint change.
    /// </summary>
    [NodeValue(DisplayName = "Setpoint Change Source", ReadOnly = true, Description = "Source of the last setpoint change", FilterPropertyName = nameof(ReportsSetpointChangeSource), FilterPropertyValue = true)]
    public BOSEnum SetpointChangeSource
    {
        get => _setpointChangeSource;
        set
        {
            _setpointChangeSource = value;
            OnPropertyChanged(nameof(SetpointChangeSource));
        }
    }

    /// <summary>
    /// Amount of the last setpoint change.
    /// </summary>
    [NodeValue(DisplayName = "Setpoint Change Amount", ReadOnly = true, Description = "Amount of the last setpoint change", Hidden = true)]
    public float? SetpointChangeAmount
    {
        get => _setpointChangeAmount;
        set
        {
            _setpointChangeAmount = value;
            OnPropertyChanged(nameof(SetpointChangeAmount));
        }
    }

    /// <summary>
    /// Timestamp of the last setpoint change.
    /// </summary>
    [NodeValue(DisplayName = "Setpoint Change Source Timestamp", ReadOnly = true, Description = "Timestamp of the last setpoint change", Hidden = true)]
    public uint SetpointChangeSourceTimestamp
    {
        get => _setpointChangeSourceTimestamp;
        set
        {
            _setpointChangeSourceTimestamp = value;
            OnPropertyChanged(nameof(SetpointChangeSourceTimestamp));
        }
    }

    /// <summary>
    /// Setback temperature when occupied.
    /// </summary>
    [NodeSetting(DisplayName = "Occupied Setback", ReadOnly = true, Description = "Setback temperature when occupied", Hidden = true, FilterPropertyName = nameof(SupportsSetback), FilterPropertyValue = true)]
    public float? OccupiedSetback
    {
        get => _occupiedSetback;
        set
        {
            _occupiedSetback = value;
            OnPropertyChanged(nameof(OccupiedSetback));
        }
    }

    /// <summary>
    /// Minimum occupied setback allowed.
    /// </summary>
    [NodeSetting(DisplayName = "Occupied Setback Min", ReadOnly = true, Description = "Minimum occupied setback", Hidden = true, FilterPropertyName = nameof(SupportsSetback), FilterPropertyValue = true)]
    public float? OccupiedSetbackMin
    {
        get => _occupiedSetbackMin;
        set
        {
            _occupiedSetbackMin = value;
            OnPropertyChanged(nameof(OccupiedSetbackMin));
        }
    }

    /// <summary>
    /// Maximum occupied setback allowed.
    /// </summary>
    [NodeSetting(DisplayName = "Occupied Setback Max", ReadOnly = true, Description = "Maximum occupied setback", Hidden = true, FilterPropertyName = nameof(SupportsSetback), FilterPropertyValue = true)]
    public float? OccupiedSetbackMax
    {
        get => _occupiedSetbackMax;
        set
        {
            _occupiedSetbackMax = value;
            OnPropertyChanged(nameof(OccupiedSetbackMax));
        }
    }

    /// <summary>
    /// Setback temperature when unoccupied.
    /// </summary>
    [NodeSetting(DisplayName = "Unoccupied Setback", ReadOnly = true, Description = "Setback temperature when unoccupied", Hidden = true, FilterPropertyName = nameof(SupportsSetbackAndOccupancy), FilterPropertyValue = true)]
    public float? UnoccupiedSetback
    {
        get => _unoccupiedSetback;
        set
        {
            _unoccupiedSetback = value;
            OnPropertyChanged(nameof(UnoccupiedSetback));
        }
    }

    /// <summary>
    /// Minimum unoccupied setback allowed.
    /// </summary>
    [NodeSetting(DisplayName = "Unoccupied Setback Min", ReadOnly = true, Description = "Minimum unoccupied setback", Hidden = true, FilterPropertyName = nameof(SupportsSetbackAndOccupancy), FilterPropertyValue = true)]
    public float? UnoccupiedSetbackMin
    {
        get => _unoccupiedSetbackMin;
        set
        {
            _unoccupiedSetbackMin = value;
            OnPropertyChanged(nameof(UnoccupiedSetbackMin));
        }
    }

    /// <summary>
    /// Maximum unoccupied setback allowed.
    /// </summary>
    [NodeSetting(DisplayName = "Unoccupied Setback Max", ReadOnly = true, Description = "Maximum unoccupied setback", Hidden = true, FilterPropertyName = nameof(SupportsSetbackAndOccupancy), FilterPropertyValue = true)]
    public float? UnoccupiedSetbackMax
    {
        get => _unoccupiedSetbackMax;
        set
        {
            _unoccupiedSetbackMax = value;
            OnPropertyChanged(nameof(UnoccupiedSetbackMax));
        }
    }

    /// <summary>
    /// Temperature delta for emergency heat threshold.
    /// </summary>
    [NodeSetting(DisplayName = "Emergency Heat Delta", ReadOnly = true, Description = "Temperature delta for emergency heat", Hidden = true)]
    public float EmergencyHeatDelta
    {
        get => _emergencyHeatDelta;
        set
        {
            _emergencyHeatDelta = value;
            OnPropertyChanged(nameof(EmergencyHeatDelta));
        }
    }

    /// <summary>
    /// AC type.
    /// </summary>
    [NodeSetting(DisplayName = "AC Type", ReadOnly = true, Description = "Type of air conditioning system", Hidden = true)]
    public BOSEnum ACType
    {
        get => _acType;
        set
        {
            _acType = value;
            OnPropertyChanged(nameof(ACType));
        }
    }

    /// <summary>
    /// AC capacity in BTU/h.
    /// </summary>
    [NodeSetting(DisplayName = "AC Capacity", ReadOnly = true, Description = "Capacity of the AC in BTU/h", Hidden = true)]
    public ushort ACCapacity
    {
        get => _acCapacity;
        set
        {
            _acCapacity = value;
            OnPropertyChanged(nameof(ACCapacity));
        }
    }

    /// <summary>
    /// AC refrigerant type.
    /// </summary>
    [NodeSetting(DisplayName = "AC Refrigerant Type", ReadOnly = true, Description = "Type of refrigerant used", Hidden = true)]
    public BOSEnum ACRefrigerantType
    {
        get => _acRefrigerantType;
        set
        {
            _acRefrigerantType = value;
            OnPropertyChanged(nameof(ACRefrigerantType));
        }
    }

    /// <summary>
    /// AC compressor type.
    /// </summary>
    [NodeSetting(DisplayName = "AC Compressor Type", ReadOnly = true, Description = "Type of compressor", Hidden = true)]
    public BOSEnum ACCompressorType
    {
        get => _acCompressorType;
        set
        {
            _acCompressorType = value;
            OnPropertyChanged(nameof(ACCompressorType));
        }
    }

    /// <summary>
    /// Bitmap indicating active AC error conditions.
    /// </summary>
    [NodeSetting(DisplayName = "AC Error Code", ReadOnly = true, Description = "Active AC error codes", Hidden = true)]
    public ACErrorCodeBitmap ACErrorCode
    {
        get => _acErrorCode;
        set
        {
            _acErrorCode = value;

            // Each ACError* flag is one bit of this code and is refreshed with it.
            OnPropertyChanged(nameof(ACErrorCompressorFail));
            OnPropertyChanged(nameof(ACErrorRoomSensorFail));
            OnPropertyChanged(nameof(ACErrorOutdoorSensorFail));
            OnPropertyChanged(nameof(ACErrorCoilSensorFail));
            OnPropertyChanged(nameof(ACErrorFanFail));
            OnPropertyChanged(nameof(ACErrorCode));
        }
    }

    /// <summary>
    /// AC louver position.
    /// </summary>
    [NodeSetting(DisplayName = "AC Louver Position", ReadOnly = true, Description = "Position of AC louvers", Hidden = true)]
    public BOSEnum ACLouverPosition
    {
        get => _acLouverPosition;
        set
        {
            _acLouverPosition = value;
            OnPropertyChanged(nameof(ACLouverPosition));
        }
    }

    /// <summary>
    /// Temperature of AC coil.
    /// </summary>
    [NodeSetting(DisplayName = "AC Coil Temperature", ReadOnly = true, Description = "Temperature of AC coil", Hidden = true)]
    public float? ACCoilTemperature
    {
        get => _acCoilTemperature;
        set
        {
            _acCoilTemperature = value;
            OnPropertyChanged(nameof(ACCoilTemperature));
        }
    }

    /// <summary>
    /// AC capacity format.
    /// </summary>
    [NodeSetting(DisplayName = "AC Capacity Format", ReadOnly = true, Description = "Format of AC capacity value", Hidden = true)]
    public BOSEnum ACCapacityFormat
    {
        get => _acCapacityFormat;
        set
        {
            _acCapacityFormat = value;
            OnPropertyChanged(nameof(ACCapacityFormat));
        }
    }

    /// <summary>
    /// Available preset types.
    /// </summary>
    [NodeSetting(DisplayName = "Preset Types", ReadOnly = true, Description = "Available preset types", Hidden = true, FilterPropertyName = nameof(SupportsPresets), FilterPropertyValue = true)]
    public List<PresetTypeStruct> PresetTypes
    {
        get => _presetTypes;
        set
        {
            _presetTypes = value;
            OnPropertyChanged(nameof(PresetTypes));
        }
    }

    /// <summary>
    /// Available schedule types.
    /// </summary>
    [NodeSetting(DisplayName = "Schedule Types", ReadOnly = true, Description = "Available schedule types", Hidden = true, FilterPropertyName = nameof(SupportsMatterScheduleConfiguration), FilterPropertyValue = true)]
    public List<ScheduleTypeStruct> ScheduleTypes
    {
        get => _scheduleTypes;
        set
        {
            _scheduleTypes = value;
            OnPropertyChanged(nameof(ScheduleTypes));
        }
    }

    /// <summary>
    /// Number of presets supported.
    /// </summary>
    [NodeSetting(DisplayName = "Number of Presets", ReadOnly = true, Description = "Number of presets supported", Hidden = true, FilterPropertyName = nameof(SupportsPresets), FilterPropertyValue = true)]
    public byte NumberOfPresets
    {
        get => _numberOfPresets;
        set
        {
            _numberOfPresets = value;
            OnPropertyChanged(nameof(NumberOfPresets));
        }
    }

    /// <summary>
    /// Number of schedules supported.
    /// </summary>
    [NodeSetting(DisplayName = "Number of Schedules", ReadOnly = true, Description = "Number of schedules supported", Hidden = true, FilterPropertyName = nameof(SupportsMatterScheduleConfiguration), FilterPropertyValue = true)]
    public byte NumberOfSchedules
    {
        get => _numberOfSchedules;
        set
        {
            _numberOfSchedules = value;
            OnPropertyChanged(nameof(NumberOfSchedules));
        }
    }

    /// <summary>
    /// Number of schedule transitions supported.
    /// </summary>
    [NodeSetting(DisplayName = "Number of Schedule Transitions", ReadOnly = true, Description = "Total schedule transitions supported", Hidden = true, FilterPropertyName = nameof(SupportsMatterScheduleConfiguration), FilterPropertyValue = true)]
    public byte NumberOfScheduleTransitions
    {
        get => _numberOfScheduleTransitions;
        set
        {
            _numberOfScheduleTransitions = value;
            OnPropertyChanged(nameof(NumberOfScheduleTransitions));
        }
    }

    /// <summary>
    /// Number of schedule transitions per day.
    /// </summary>
    [NodeSetting(DisplayName = "Number Of Schedule Transition Per Day", ReadOnly = true, Description = "Schedule transitions per day", Hidden = true, FilterPropertyName = nameof(SupportsMatterScheduleConfiguration), FilterPropertyValue = true)]
    public byte NumberOfScheduleTransitionPerDay
    {
        get => _numberOfScheduleTransitionPerDay;
        set
        {
            _numberOfScheduleTransitionPerDay = value;
            OnPropertyChanged(nameof(NumberOfScheduleTransitionPerDay));
        }
    }

    /// <summary>
    /// Handle of currently active preset.
    /// </summary>
    [NodeValue(DisplayName = "Active Preset Handle", ReadOnly = true, Description = "Handle of the currently active preset", Hidden = true, FilterPropertyName = nameof(SupportsPresets), FilterPropertyValue = true)]
    public string ActivePresetHandle
    {
        get => _activePresetHandle;
        set
        {
            _activePresetHandle = value;
            OnPropertyChanged(nameof(ActivePresetHandle));
        }
    }

    /// <summary>
    /// Handle of currently active schedule.
    /// </summary>
    [NodeValue(DisplayName = "Active Schedule Handle", ReadOnly = true, Description = "Handle of the currently active schedule", Hidden = true, FilterPropertyName = nameof(SupportsMatterScheduleConfiguration), FilterPropertyValue = true)]
    public string ActiveScheduleHandle
    {
        get => _activeScheduleHandle;
        set
        {
            _activeScheduleHandle = value;
            OnPropertyChanged(nameof(ActiveScheduleHandle));
        }
    }

    /// <summary>
    /// List of configured presets.
    /// </summary>
    [NodeSetting(DisplayName = "Presets", ReadOnly = true, Description = "List of configured presets", Hidden = true, FilterPropertyName = nameof(SupportsPresets), FilterPropertyValue = true)]
    public List<PresetStruct> Presets
    {
        get => _presets;
        set
        {
            _presets = value;
            OnPropertyChanged(nameof(Presets));
        }
    }

    /// <summary>
    /// List of configured schedules.
    /// </summary>
    [NodeSetting(DisplayName = "Schedules", ReadOnly = true, Description = "List of configured schedules", Hidden = true, FilterPropertyName = nameof(SupportsMatterScheduleConfiguration), FilterPropertyValue = true)]
    public List<ScheduleStruct> Schedules
    {
        get => _schedules;
        set
        {
            _schedules = value;
            OnPropertyChanged(nameof(Schedules));
        }
    }

    /// <summary>
    /// Timestamp when setpoint hold expires.
    /// </summary>
    [NodeSetting(DisplayName = "Setpoint Hold Expiry Timestamp", ReadOnly = true, Description = "When the setpoint hold expires", Hidden = true)]
    public uint SetpointHoldExpiryTimestamp
    {
        get => _setpointHoldExpiryTimestamp;
        set
        {
            _setpointHoldExpiryTimestamp = value;
            OnPropertyChanged(nameof(SetpointHoldExpiryTimestamp));
        }
    }

    #endregion <NodeValues>

    #region <NodeFunctions>
    /// <summary>
    /// Increases or decreases the setpoint.
    /// </summary>
    /// <param name="mode">Mode to apply to OccupiedHeatingSetpoint and/or OccupiedCoolingSetpoint.</param>
    /// <param name="amount">Amount to raise or lower the target setpoint in °C</param>
    [NodeFunction(DisplayName = "Setpoint Raise Lower", Description = "Increases or decreases the setpoint by the specified amount in °C with 0.1°C resolution, can be +/- (-2 means reducing the setpoint by 2.0°C)")]
    public void SetpointRaiseLower(SetpointRaiseLowerModeEnum mode, double amount)
    {
        // Rounds to tenths before narrowing to sbyte, so only amounts in about ±12.7°C fit.
        // Example: -2 becomes -20. Math.Round uses banker's rounding by default, so 1.25 gives
        // 12.5, which rounds to 12.
        var command = new SetpointRaiseLowerCommand(mode, (sbyte)Math.Round(amount * 10)); //setting to tenth celsius values
        SendDeviceCommand(nameof(SetpointRaiseLower), command);
    }

    /// <summary>
    /// Sets the weekly schedule for heating/cooling.
    /// </summary>
    /// <param name="numberOfTransitionsForSequence">Number of transitions for the sequence</param>
    /// <param name="dayOfWeekForSequence">Days this schedule applies to</param>
    /// <param name="modeForSequence">Mode for this schedule</param>
    /// <param name="transitions">List of transitions</param>
    [NodeFunction(DisplayName = "Set Weekly Schedule", Description = "Sets the weekly schedule for heating/cooling", Hidden = true, FilterPropertyName = nameof(SupportsScheduleConfiguration), FilterPropertyValue = true)]
    public void SetWeeklySchedule(byte numberOfTransitionsForSequence, ScheduleDayOfWeekBitmap dayOfWeekForSequence, ScheduleModeBitmap modeForSequence, List<WeeklyScheduleTransitionStruct> transitions)
    {
        // The transition count and the list are passed through as given; they are not checked
        // against each other here.
        var command = new SetWeeklyScheduleCommand(numberOfTransitionsForSequence, dayOfWeekForSequence, modeForSequence, transitions);
        SendDeviceCommand(nameof(SetWeeklySchedule), command);
    }

    /// <summary>
    /// Gets the weekly schedule.
    /// </summary>
    /// <param name="daysToReturn">Days to get</param>
    /// <param name="modeToReturn">Mode to get</param>
    [NodeFunction(DisplayName = "Get Weekly Schedule", Description = "Retrieves the weekly schedule for specified days and modes", Hidden = true, FilterPropertyName = nameof(SupportsScheduleConfiguration), FilterPropertyValue = true)]
    public void GetWeeklySchedule(ScheduleDayOfWeekBitmap daysToReturn, ScheduleModeBitmap modeToReturn)
    {
        var command = new GetWeeklyScheduleCommand(daysToReturn, modeToReturn);
        SendDeviceCommand(nameof(GetWeeklySchedule), command);
    }

    /// <summary>
    /// Clears the weekly schedule.
    /// </summary>
    [NodeFunction(DisplayName = "Clear Weekly Schedule", Description = "Clears the weekly schedule", Hidden = true, FilterPropertyName = nameof(SupportsScheduleConfiguration), FilterPropertyValue = true)]
    public void ClearWeeklySchedule()
    {
        // Has no payload; the name alone identifies the command in the success handler.
        SendDeviceCommand(nameof(ClearWeeklySchedule));
    }

    /// <summary>
    /// Gets the relay status log.
    /// </summary>
    [NodeFunction(DisplayName = "Get Relay Status Log", Description = "Retrieves relay status log entries", Hidden = true)]
    public void GetRelayStatusLog()
    {
        SendDeviceCommand(nameof(GetRelayStatusLog));
    }

    /// <summary>
    /// Sets the active schedule request.
    /// </summary>
    /// <param name="scheduleHandle">Handle of the schedule to activate</param>
    [NodeFunction(DisplayName = "Set Active Schedule Request", Description = "Activates a schedule by its handle", Hidden = true, FilterPropertyName = nameof(SupportsMatterScheduleConfiguration), FilterPropertyValue = true)]
    public void SetActiveScheduleRequest(string scheduleHandle)
    {
        // The handle is passed as given, and an empty string is not rejected here.
        var command = new SetActiveScheduleRequestCommand(scheduleHandle);
        SendDeviceCommand(nameof(SetActiveScheduleRequest), command);
    }

    /// <summary>
    /// Sets the active preset request.
    /// </summary>
    /// <param name="presetHandle">Handle of the preset to activate</param>
    [NodeFunction(DisplayName = "Set Active Preset Request", Description = "Activates a preset by its handle", Hidden = true, FilterPropertyName = nameof(SupportsPresets), FilterPropertyValue = true)]
    public void SetActivePresetRequest(string presetHandle)
    {
        var command = new SetActivePresetRequestCommand(presetHandle);
        SendDeviceCommand(nameof(SetActivePresetRequest), command);
    }

    #endregion <NodeFunctions>

    #region <Events>

    /// <summary>
    /// Handles the success response for outbound commands.
    /// </summary>
    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
        // command_name carries the nameof the NodeFunction that sent the command. Any new function
        // passed to SendDeviceCommand needs a matching case below, or its success reply throws.
        var requestedCommandName = requestedCommand.GetArgument<string>("command_name");

        switch (requestedCommandName)
        {
            case nameof(GetWeeklySchedule):
                var _GetWeeklySchedulePayload = successMessage.Result.To<GetWeeklyScheduleResponseCommand>();
                break;
            case nameof(GetRelayStatusLog):
                var _GetRelayStatusLogPayload = successMessage.Result.To<GetRelayStatusLogResponseCommand>();
                break;
            case nameof(SetWeeklySchedule): break;
            case nameof(SetpointRaiseLower): break;
            case nameof(ClearWeeklySchedule): break;
            case nameof(SetActiveScheduleRequest): break;
            case nameof(SetActivePresetRequest): break;
            default:
                // Reached for any command name not sent by this cluster's functions.
                throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {requestedCommandName}.");
        }
    }
    #endregion <Events>

    #region <Matter Network>
    /// <summary>
    /// Sets the value for the specified attribute ID with proper conversion to the actual type.
    /// </summary>
    protected override void SetAttributeCore(uint attributeId, object value)
    {
        // Maps a device attribute report onto this cluster. Setpoints and calibration are written
        // to their backing fields rather than through their properties, because those property
        // setters send a write to the device and would echo every report back. BOSEnum attributes
        // have their Mode changed in place, so no setter runs for them. Unknown IDs throw instead
        // of being ignored.
        var _attId = (AttributeId)attributeId;

        switch (_attId)
        {
            case AttributeId.LocalTemperature:
                LocalTemperature = TypeHelper.ConvertFromTemperature((long?)value);
                break;
            case AttributeId.OutdoorTemperature:
                OutdoorTemperature = TypeHelper.ConvertFromTemperature((long?)value);
                break;
            case AttributeId.Occupancy:
                // The value must be a boxed long; the double cast narrows it to the bitmap's byte.
                // IsOccupied is forced as well because it is derived from Occupancy.
                Occupancy = (OccupancyBitmap)(byte)(long)value;
                ForcePropertyChange(nameof(IsOccupied));
                break;
            case AttributeId.AbsMinHeatSetpointLimit:
                // A non-nullable cast, so the report must carry a value; a null boxed value throws
                // on unboxing.
                AbsMinHeatSetpointLimit = TypeHelper.ConvertFromTemperature((long)value).Value;
                break;
            case AttributeId.AbsMaxHeatSetpointLimit:
                AbsMaxHeatSetpointLimit = TypeHelper.ConvertFromTemperature((long)value).Value;
                break;
            case AttributeId.AbsMinCoolSetpointLimit:
                AbsMinCoolSetpointLimit = TypeHelper.ConvertFromTemperature((long)value).Value;
                break;
            case AttributeId.AbsMaxCoolSetpointLimit:
                AbsMaxCoolSetpointLimit = TypeHelper.ConvertFromTemperature((long)value).Value;
                break;
            case AttributeId.PICoolingDemand:
                PICoolingDemand = Convert.ToByte(value);
                break;
            case AttributeId.PIHeatingDemand:
                PIHeatingDemand = Convert.ToByte(value);
                break;
            case AttributeId.HVACSystemTypeConfiguration:
                HVACSystemTypeConfiguration = (HVACSystemTypeBitmap)Convert.ToByte(value);
                break;
            case AttributeId.LocalTemperatureCalibration:
                // This goes to the backing field because the LocalTemperatureCalibration setter
                // would write the value back to the device. Signed conversion is used because the
                // offset can be negative.
                _localTemperatureCalibration = TypeHelper.ConvertFromSignedTemperature((long)value).Value;
                ForcePropertyChange(nameof(LocalTemperatureCalibration));
                break;
            case AttributeId.OccupiedCoolingSetpoint:
                // This goes to the backing field because the setter only writes to the device.
                // Reports like this one are the only place the setpoint fields are updated. The
                // unbox requires a boxed long, so a null report throws here.
                _occupiedCoolingSetpoint = TypeHelper.ConvertFromTemperature((long)value).Value;
                ForcePropertyChange(nameof(OccupiedCoolingSetpoint));
                break;
            case AttributeId.OccupiedHeatingSetpoint:
                _occupiedHeatingSetpoint = TypeHelper.ConvertFromTemperature((long)value).Value;
                ForcePropertyChange(nameof(OccupiedHeatingSetpoint));
                break;
            case AttributeId.UnoccupiedCoolingSetpoint:
                _unoccupiedCoolingSetpoint = TypeHelper.ConvertFromTemperature((long)value).Value;
                ForcePropertyChange(nameof(UnoccupiedCoolingSetpoint));
                break;
            case AttributeId.UnoccupiedHeatingSetpoint:
                _unoccupiedHeatingSetpoint = TypeHelper.ConvertFromTemperature((long)value).Value;
                ForcePropertyChange(nameof(UnoccupiedHeatingSetpoint));
                break;
            case AttributeId.MinHeatSetpointLimit:
                MinHeatSetpointLimit = TypeHelper.ConvertFromTemperature((long)value).Value;
                break;
            case AttributeId.MaxHeatSetpointLimit:
                MaxHeatSetpointLimit = TypeHelper.ConvertFromTemperature((long)value).Value;
                break;
            case AttributeId.MinCoolSetpointLimit:
                MinCoolSetpointLimit = TypeHelper.ConvertFromTemperature((long)value).Value;
                break;
            case AttributeId.MaxCoolSetpointLimit:
                MaxCoolSetpointLimit = TypeHelper.ConvertFromTemperature((long)value).Value;
                break;
            case AttributeId.MinSetpointDeadBand:
                MinSetpointDeadBand = TypeHelper.ConvertFromSignedTemperature((long)value).Value;
                break;
            case AttributeId.RemoteSensing:
                RemoteSensing = (RemoteSensingBitmap)Convert.ToByte(value);
                ForcePropertyChange(nameof(RemoteLocalTemperature));
                ForcePropertyChange(nameof(RemoteOutdoorTemperature));
                ForcePropertyChange(nameof(RemoteOccupancy));
                break;
            case AttributeId.ControlSequenceOfOperation:
                // This is mutated in place, so no setter runs and no change notification is raised
                // for this attribute.
                ControlSequenceOfOperation.Mode = Convert.ToInt32(value);
                break;
            case AttributeId.SystemMode:
                // This mutates the BOSEnum in place instead of calling the SystemMode setter,
                // which would send a write. The Mode change alone raises no notification, hence
                // the forced change.
                _systemMode.Mode = Convert.ToInt32(value);
                ForcePropertyChange(nameof(SystemMode));
                break;
            case AttributeId.AlarmMask:
                AlarmMask = (AlarmCodeBitmap)Convert.ToByte(value);
                ForcePropertyChange(nameof(AlarmInitialization));
                ForcePropertyChange(nameof(AlarmHardware));
                ForcePropertyChange(nameof(AlarmSelfCalibration));
                break;
            case AttributeId.ThermostatRunningMode:
                // This is mutated in place like SystemMode, so the change is forced so that bound
                // views refresh.
                ThermostatRunningMode.Mode = Convert.ToInt32(value);
                ForcePropertyChange(nameof(ThermostatRunningMode));
                break;
            case AttributeId.StartOfWeek:
                StartOfWeek.Mode = Convert.ToInt32(value);
                break;
            case AttributeId.NumberOfWeeklyTransitions:
                NumberOfWeeklyTransitions = Convert.ToByte(value);
                break;
            case AttributeId.NumberOfDailyTransitions:
                NumberOfDailyTransitions = Convert.ToByte(value);
                break;
            case AttributeId.TemperatureSetpointHold:
                TemperatureSetpointHold.Mode = Convert.ToInt32(value);
                break;
            case AttributeId.TemperatureSetpointHoldDuration:
                // Null is preserved and shown as an empty duration. Any other value must fit in a
                // ushort, or Convert throws.
                TemperatureSetpointHoldDuration = value == null ? (ushort?)null : Convert.ToUInt16(value);
                break;
            case AttributeId.ThermostatProgrammingOperationMode:
                ThermostatProgrammingOperationMode = (ProgrammingOperationModeBitmap)Convert.ToByte(value);
                ForcePropertyChange(nameof(ScheduleActive));
                ForcePropertyChange(nameof(AutoRecovery));
                ForcePropertyChange(nameof(EconomyMode));
                break;
            case AttributeId.ThermostatRunningState:
                // The relay state is read as a 16-bit bitmap, unlike the byte-sized bitmaps around
                // it.
                ThermostatRunningState = (RelayStateBitmap)Convert.ToUInt16(value);
                ForcePropertyChange(nameof(IsHeating));
                ForcePropertyChange(nameof(IsCooling));
                ForcePropertyChange(nameof(IsFanRunning));
                break;
            case AttributeId.SetpointChangeSource:
                // This is mutated in place, so the notification is forced explicitly.
                SetpointChangeSource.Mode = Convert.ToInt32(value);
                ForcePropertyChange(nameof(SetpointChangeSource));
                break;
            case AttributeId.SetpointChangeAmount:
                // This uses the temperature-difference conversion rather than the absolute one,
                // because this value is a change amount.
                SetpointChangeAmount = TypeHelper.ConvertFromTemperatureDifference((long?)value);
                break;
            case AttributeId.SetpointChangeSourceTimestamp:
                SetpointChangeSourceTimestamp = Convert.ToUInt32(value);
                break;
            case AttributeId.OccupiedSetback:
                // The setback values are unsigned, so they go through the unsigned conversion. A
                // null report becomes a null property.
                OccupiedSetback = TypeHelper.ConvertFromUnsignedTemperature((long?)value);
                break;
            case AttributeId.OccupiedSetbackMin:
                OccupiedSetbackMin = TypeHelper.ConvertFromUnsignedTemperature((long?)value);
                break;
            case AttributeId.OccupiedSetbackMax:
                OccupiedSetbackMax = TypeHelper.ConvertFromUnsignedTemperature((long?)value);
                break;
            case AttributeId.UnoccupiedSetback:
                UnoccupiedSetback = TypeHelper.ConvertFromUnsignedTemperature((long?)value);
                break;
            case AttributeId.UnoccupiedSetbackMin:
                UnoccupiedSetbackMin = TypeHelper.ConvertFromUnsignedTemperature((long?)value);
                break;
            case AttributeId.UnoccupiedSetbackMax:
                UnoccupiedSetbackMax = TypeHelper.ConvertFromUnsignedTemperature((long?)value);
                break;
            case AttributeId.EmergencyHeatDelta:
                // This is non-nullable unlike the setback values, so a null report throws on
                // unboxing.
                EmergencyHeatDelta = TypeHelper.ConvertFromUnsignedTemperature((long)value).Value;
                break;
            case AttributeId.ACType:
                ACType.Mode = Convert.ToInt32(value);
                break;
            case AttributeId.ACCapacity:
                ACCapacity = Convert.ToUInt16(value);
                break;
            case AttributeId.ACRefrigerantType:
                ACRefrigerantType.Mode = Convert.ToInt32(value);
                break;
            case AttributeId.ACCompressorType:
                ACCompressorType.Mode = Convert.ToInt32(value);
                break;
            case AttributeId.ACErrorCode:
                // The AC error code is a 32-bit bitmap.
                ACErrorCode = (ACErrorCodeBitmap)Convert.ToUInt32(value);
                ForcePropertyChange(nameof(ACErrorCompressorFail));
                ForcePropertyChange(nameof(ACErrorRoomSensorFail));
                ForcePropertyChange(nameof(ACErrorOutdoorSensorFail));
                ForcePropertyChange(nameof(ACErrorCoilSensorFail));
                ForcePropertyChange(nameof(ACErrorFanFail));
                break;
            case AttributeId.ACLouverPosition:
                ACLouverPosition.Mode = Convert.ToInt32(value);
                break;
            case AttributeId.ACCoilTemperature:
                ACCoilTemperature = TypeHelper.ConvertFromTemperature((long?)value);
                break;
            case AttributeId.ACCapacityFormat:
                ACCapacityFormat.Mode = Convert.ToInt32(value);
                break;
            case AttributeId.PresetTypes:
                // A fresh list is assigned, not the old one cleared, so the setter raises the
                // change. A null array yields an empty list, and every element must be a JObject
                // or the cast throws.
                PresetTypes = new List<PresetTypeStruct>();
                foreach (var _presetType in (JArray)value ?? [])
                {
                    var _preset = new PresetTypeStruct((JObject)_presetType);
                    PresetTypes.Add(_preset);
                }
                break;
            case AttributeId.ScheduleTypes:
                ScheduleTypes = new List<ScheduleTypeStruct>();
                foreach (var scheduleType in (JArray)value ?? [])
                {
                    var _scheduleTypeStruct = new ScheduleTypeStruct((JObject)scheduleType);
                    ScheduleTypes.Add(_scheduleTypeStruct);
                }
                break;
            case AttributeId.NumberOfPresets:
                NumberOfPresets = Convert.ToByte(value);
                break;
            case AttributeId.NumberOfSchedules:
                NumberOfSchedules = Convert.ToByte(value);
                break;
            case AttributeId.NumberOfScheduleTransitions:
                NumberOfScheduleTransitions = Convert.ToByte(value);
                break;
            case AttributeId.NumberOfScheduleTransitionPerDay:
                NumberOfScheduleTransitionPerDay = Convert.ToByte(value);
                break;
            case AttributeId.ActivePresetHandle:
                // A null report stores null, replacing the empty string set by the constructor.
                ActivePresetHandle = (string)value;
                break;
            case AttributeId.ActiveScheduleHandle:
                ActiveScheduleHandle = (string)value;
                break;
            case AttributeId.Presets:
                Presets = new List<PresetStruct>();
                // The same replace-then-fill pattern as PresetTypes. A null value leaves an empty
                // list.
                foreach (var preset in (JArray)value ?? [])
                {
                    var presetStruct = new PresetStruct((JObject)preset);
                    Presets.Add(presetStruct);
                }
                break;
            case AttributeId.Schedules:
                Schedules = new List<ScheduleStruct>();
                foreach (var schedule in (JArray)value ?? [])
                {
                    var schedulesStruct = new ScheduleStruct((JObject)schedule);
                    Schedules.Add(schedulesStruct);
                }
                break;
            case AttributeId.SetpointHoldExpiryTimestamp:
                SetpointHoldExpiryTimestamp = Convert.ToUInt32(value);
                break;
            default:
                // Attribute IDs absent from the switch are rejected rather than silently dropped.
                throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }
    #endregion
}
