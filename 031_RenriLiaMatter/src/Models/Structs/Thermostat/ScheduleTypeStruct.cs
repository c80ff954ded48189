/*
 * Describes one system mode that a thermostat's schedules support: the mode, the maximum number of
 * schedules for it and a feature bitmap. The JObject constructor defers to the base
 * ParseAttributes, and SetAttribute converts each raw value by numeric id into the property's
 * type. Summary is the mode's name, so the SystemMode setter also signals Summary.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Bitmaps.Thermostat;
using RenriLia.Matter.Models.Enums.Thermostat;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Thermostat;

[Serializable]
public class ScheduleTypeStruct : StructBase
{
    #region Private Fields

    private SystemModeEnum _systemMode;
    private byte _numberOfSchedules;
    private ScheduleTypeFeaturesBitmap _scheduleTypeFeatures;

    #endregion

    #region Constructors

    public ScheduleTypeStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }
    
    /// <summary>
    /// Leaves the mode and features at their zero values and the count at 0.
    /// </summary>
    public ScheduleTypeStruct()
    {
    }

    public ScheduleTypeStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// A mode value with no defined member prints as its number.
    /// </summary>
    protected override string Summary => SystemMode.ToString();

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

    /// <summary>
    /// This field shall specify the maximum number of schedules supported for this
    /// SystemMode, or 0 if unknown.
    /// </summary>
    [NodeSetting(DisplayName = "Number Of Schedules", ReadOnly = true)]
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
    /// This field shall indicate the optional capabilities supported for a
    /// given scenario in the device
    /// </summary>
    [NodeSetting(DisplayName = "Schedule Type Features", ReadOnly = true)]
    public ScheduleTypeFeaturesBitmap ScheduleTypeFeatures
    {
        get => _scheduleTypeFeatures;
        set
        {
            _scheduleTypeFeatures = value;
            OnPropertyChanged(nameof(ScheduleTypeFeatures));
        }
    }

    #endregion

    #region Overrides of StructBase

    /// <summary>
    /// SystemMode and NumberOfSchedules go through Convert.ToByte, so values above 255 throw
    /// OverflowException. The feature bitmap goes through Convert.ToUInt16, which allows up to
    /// 65535. Null converts to 0 in every case, and any id not listed is ignored.
    /// </summary>
    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.SystemMode:
                SystemMode = (SystemModeEnum)Convert.ToByte(value);
                break;
            case AttributeId.NumberOfSchedules:
                NumberOfSchedules = Convert.ToByte(value);
                break;
            case AttributeId.ScheduleTypeFeatures:
                ScheduleTypeFeatures = (ScheduleTypeFeaturesBitmap) Convert.ToUInt16(value);
                break;
        }
    }

    #endregion

    #region Enums

    /// <summary>
    /// Ids 0 to 2 are the values SetAttribute switches on; reordering them would send values into
    /// the wrong property.
    /// </summary>
    private enum AttributeId
    {
        SystemMode = 0x00,
        NumberOfSchedules = 0x01,
        ScheduleTypeFeatures = 0x02
    }

    #endregion
}
