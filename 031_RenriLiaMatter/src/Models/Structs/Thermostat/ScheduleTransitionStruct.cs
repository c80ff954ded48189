/*
 * Models one transition of a thermostat schedule: the days it applies to, its time, a preset
 * handle, a system mode and two setpoints. The JObject constructor defers to the base
 * ParseAttributes, and SetAttribute converts each raw value by numeric id. Setpoints pass through
 * TypeHelper.ConvertFromTemperature before being stored as float. Summary combines the day bitmap
 * and the system mode, so both of those setters also signal a Summary change.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.Thermostat;
using RenriLia.Matter.Models.Enums.Thermostat;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Thermostat;

public class ScheduleTransitionStruct : StructBase
{
    #region Private Fields

    private ScheduleDayOfWeekBitmap _dayOfWeek;
    private ushort _transitionTime;
    private string _presetHandle = string.Empty;
    private SystemModeEnum _systemMode;
    private float _coolingSetpoint;
    private float _heatingSetpoint;

    #endregion
    
    #region Constructors

    /// <summary>
    /// ScheduleStruct builds one of these for each element of its transitions array through this
    /// constructor.
    /// </summary>
    public ScheduleTransitionStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ScheduleTransitionStruct()
    {
    }

    public ScheduleTransitionStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
    
    #endregion
    
    #region Public Properties
    
    /// <summary>
    /// Both parts use enum ToString, so a value with no defined member shows as a number.
    /// </summary>
    protected override string Summary => $"{DayOfWeek} / {SystemMode}";
    
    [NodeSetting(DisplayName = "Transitions", ReadOnly = true)]
    public ScheduleDayOfWeekBitmap DayOfWeek
    {
        get => _dayOfWeek;
        set
        {
            _dayOfWeek = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(DayOfWeek));
        }
    }
    
    [NodeSetting(DisplayName = "Transition Time", ReadOnly = true)]
    public ushort TransitionTime
    {
        get => _transitionTime;
        set
        {
            _transitionTime = value;
            OnPropertyChanged(nameof(TransitionTime));
        }
    }

    [NodeSetting(DisplayName = "Preset Handle", ReadOnly = true)]
    public string PresetHandle
    {
        get => _presetHandle;
        set
        { 
            _presetHandle = value;
            OnPropertyChanged(nameof(PresetHandle));
        }
    }
    
    /// <summary>
    /// This attribute shall specify the SystemMode that is applicable when using
    /// the transitions in this schedule.
    /// </summary>
    [NodeSetting(DisplayName = "System Mode", ReadOnly = true)]
    public SystemModeEnum SystemMode
    {
        get => _systemMode;
        set
        {
            _systemMode = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(SystemMode));
        }
    }

    [NodeSetting(DisplayName = "Cooling Setpoint", ReadOnly = true)]
    public float CoolingSetpoint
    {
        get => _coolingSetpoint;
        set
        {
            _coolingSetpoint = value;
            OnPropertyChanged(nameof(CoolingSetpoint));
        }
    }
    
    /// <summary>
    /// This field defines the heating setpoint of a room. Known as Occupied Heating
    /// Setpoint in the clusters revision 4.
    /// </summary>
    [NodeSetting(DisplayName = "Heating Setpoint", ReadOnly = true)]
    public float HeatingSetpoint
    {
        get => _heatingSetpoint;
        set
        {
            _heatingSetpoint = value;
            OnPropertyChanged(nameof(HeatingSetpoint));
        }
    }
    
    #endregion
    
    #region Overrides of StructBase

    /// <summary>
    /// The day bitmap and system mode must fit a byte and the transition time a ushort, or
    /// OverflowException is thrown. Null converts to 0, and a null handle becomes an empty string.
    /// Unknown ids are ignored.
    /// </summary>
    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.DayOfWeek:
                DayOfWeek = (ScheduleDayOfWeekBitmap)Convert.ToByte(value);
                break;
            case AttributeId.TransitionTime:
                TransitionTime = Convert.ToUInt16(value);
                break;
            case AttributeId.PresetHandle:
                PresetHandle = (string?)value ?? string.Empty;
                break;
            case AttributeId.SystemMode:
                SystemMode = (SystemModeEnum) Convert.ToByte(value);
                break;
            case AttributeId.CoolingSetpoint:
                // The raw value is widened to long, with null becoming 0. The helper's result is
                // forced non-null with ! and .Value, so these setpoints are treated as required
                // here, unlike the nullable ones in WeeklyScheduleTransitionStruct.
                CoolingSetpoint = (float)TypeHelper.ConvertFromTemperature(Convert.ToInt64(value))!.Value;
                break;
            case AttributeId.HeatingSetpoint:
                HeatingSetpoint = (float)TypeHelper.ConvertFromTemperature(Convert.ToInt64(value))!.Value;
                break;
        }
    }

    #endregion

    #region Enums

    /// <summary>
    /// This numbering differs from ScheduleStruct's own ids: here PresetHandle is 2 and SystemMode
    /// is 3, so an id only has meaning within its own struct.
    /// </summary>
    private enum AttributeId
    {
        DayOfWeek = 0x00,
        TransitionTime = 0x01,
        PresetHandle = 0x02,
        SystemMode = 0x03,
        CoolingSetpoint = 0x04,
        HeatingSetpoint = 0x05
    }

    #endregion
}
