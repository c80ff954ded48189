/*
 * Holds one transition of a weekly schedule: a time and optional heating and cooling setpoints,
 * where null means no setpoint. The JObject constructor defers to the base ParseAttributes, and
 * SetAttribute converts raw values by numeric id. Summary formats the time as hours and minutes,
 * so the TransitionTime setter also signals Summary.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Thermostat;

[Serializable]
public class WeeklyScheduleTransitionStruct : StructBase
{
    #region Private Fields

    private ushort _transitionTime;
    private float? _heatSetpoint;
    private float? _coolSetpoint;

    #endregion
    
    #region Constructors

    public WeeklyScheduleTransitionStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public WeeklyScheduleTransitionStruct()
    {
    }

    public WeeklyScheduleTransitionStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Treats the value as minutes, so 390 splits into 6 and 30 and shows as "06:30". D2 only pads
    /// to at least two digits, so 1500 shows "25:00" and the ushort maximum 65535 shows "1092:15".
    /// </summary>
    protected override string Summary => $"{_transitionTime / 60:D2}:{_transitionTime % 60:D2}";

    [NodeSetting(DisplayName = "Transition Time", ReadOnly = true)]
    public ushort TransitionTime
    {
        get => _transitionTime;
        set
        {
            _transitionTime = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(TransitionTime));
        }
    }

    /// <summary>
    /// This field defines the heating setpoint of a room. Null represents when no setpoint defined.
    /// Known as Occupied Heating Setpoint in the clusters revision 4.
    /// </summary>
    [NodeSetting(DisplayName = "Heat Setpoint", ReadOnly = true)]
    public float? HeatSetpoint
    {
        get => _heatSetpoint;
        set
        {
             _heatSetpoint = value;
             OnPropertyChanged(nameof(HeatSetpoint));
        }
    }

    /// <summary>
    /// This field defines the cooling setpoint of a room. Null represents when no setpoint defined.
    /// Known as Occupied Cooling Setpoint in the clusters revision 4.
    /// </summary>
    [NodeSetting(DisplayName = "Cool Setpoint", ReadOnly = true)]
    public float? CoolSetpoint
    {
        get => _coolSetpoint;
        set
        { 
            _coolSetpoint = value;
            OnPropertyChanged(nameof(CoolSetpoint));
        }
    }

    #endregion

    #region Overrides of StructBase

    /// <summary>
    /// TransitionTime uses Convert.ToUInt16, so null gives 0 and values above 65535 throw
    /// OverflowException. Unknown ids are ignored.
    /// </summary>
    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.TransitionTime:
                TransitionTime = Convert.ToUInt16(value);
                break;
            case AttributeId.HeatSetpoint:
                // The (long?) cast unboxes the value. Null stays null and reaches the helper as no
                // setpoint, while a boxed value of any other type, such as int, throws
                // InvalidCastException.
                HeatSetpoint = TypeHelper.ConvertFromTemperature((long?)value);
                break;
            case AttributeId.CoolSetpoint:
                CoolSetpoint = TypeHelper.ConvertFromTemperature((long?)value);
                break;
        }
    }

    #endregion

    #region Enums

    private enum AttributeId
    {
        TransitionTime = 0x00,
        HeatSetpoint = 0x01,
        CoolSetpoint = 0x02
    }
    #endregion
}
