/*
 * Describes the observed range of one kind of measurement: a type, a raw minimum and maximum, and
 * a seconds timestamp plus a millisecond system time for each of four moments (start, end,
 * minimum, maximum). SetAttribute maps numeric ids 0 to 10 onto the raw properties, converting
 * each with the matching Convert call. The display strings Min and Max come from
 * TypeHelper.FormatMeasurement, which needs both the raw number and MeasurementType, so setting
 * the type re-announces both. Each raw time setter announces its computed counterpart. Summary
 * shows only the type and the range, so only the type and raw range setters announce it.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.Measurement;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ElectricalPowerMeasurement;

/// <summary>
/// Represents a measurement range of a specific measurement type.
/// </summary>
[Serializable]
public class MeasurementRangeStruct : StructBase
{
    /// <summary>
    /// Drives the formatting of Min and Max. It holds the enum's zero value until id 0 arrives.
    /// </summary>
    private MeasurementTypeEnum _measurementType;
    /// <summary>
    /// Raw signed range bounds, kept as received. They become text only through Min and Max.
    /// </summary>
    private long _minRaw;
    private long _maxRaw;
    /// <summary>
    /// Four seconds timestamps, and below them four millisecond system times, one pair per moment.
    /// None is checked against the others.
    /// </summary>
    private uint _startTimestamp;
    private uint _endTimestamp;
    private uint _minTimestamp;
    private uint _maxTimestamp;
    private ulong _startSystime;
    private ulong _endSystime;
    private ulong _minSystime;
    private ulong _maxSystime;

    public MeasurementRangeStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public MeasurementRangeStruct() : base() { }

    public MeasurementRangeStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Ids follow the order of the fields. A value outside 0 to 10 reaches no case in SetAttribute
    /// and is silently dropped.
    /// </summary>
    private enum AttributeId
    {
        MeasurementType = 0,
        Min = 1,
        Max = 2,
        StartTimestamp = 3,
        EndTimestamp = 4,
        MinTimestamp = 5,
        MaxTimestamp = 6,
        StartSystime = 7,
        EndSystime = 8,
        MinSystime = 9,
        MaxSystime = 10,

    }

    /// <summary>
    /// Uses the formatted Min and Max rather than the raw values, which is why the type setter and
    /// both raw range setters announce it.
    /// </summary>
    protected override string Summary => $"{MeasurementType} / {Min} - {Max}";

    [NodeSetting(DisplayName = "Measurement Type", ReadOnly = true)]
    public MeasurementTypeEnum MeasurementType
    {
        get => _measurementType;
        set
        {
            // Min and Max are formatted from this type, so they are announced here too. Otherwise
            // a Min set before the type would stay displayed with the old type in a bound view.
            _measurementType = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Min)); OnPropertyChanged(nameof(Max)); OnPropertyChanged(nameof(MeasurementType));
        }
    }

    /// <summary>
    /// Marked Hidden in NodeSetting and not Browsable; the formatted Min is what is shown.
    /// </summary>
    [NodeSetting(ReadOnly = true, Hidden = true)]
    [Browsable(false)]
    public long MinRaw
    {
        get => _minRaw;
        set { _minRaw = value; OnPropertyChanged(nameof(Min)); OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(MinRaw)); }
    }

    /// <summary>
    /// Recomputed on every read with no cached text, so the notices from MinRaw and MeasurementType
    /// are what prompt a view to read it again.
    /// </summary>
    [NodeSetting(DisplayName = "Minimum", ReadOnly = true)]
    public string Min => TypeHelper.FormatMeasurement(MinRaw, MeasurementType);

    [NodeSetting(ReadOnly = true, Hidden = true)]
    [Browsable(false)]
    public long MaxRaw
    {
        get => _maxRaw;
        set { _maxRaw = value; OnPropertyChanged(nameof(Max)); OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(MaxRaw)); }
    }

    [NodeSetting(DisplayName = "Maximum", ReadOnly = true)]
    public string Max => TypeHelper.FormatMeasurement(MaxRaw, MeasurementType);

    /// <summary>
    /// The raw timestamps are not Browsable; the readable StartTime and its siblings below are
    /// shown instead.
    /// </summary>
    [NodeSetting(DisplayName = "Start Timestamp", ReadOnly = true)]
    [Browsable(false)]
    public uint StartTimestamp
    {
        get => _startTimestamp;
        set { _startTimestamp = value; OnPropertyChanged(nameof(StartTime)); OnPropertyChanged(nameof(StartTimestamp)); }
    }

    [NodeSetting(DisplayName = "End Timestamp", ReadOnly = true)]
    [Browsable(false)]
    public uint EndTimestamp
    {
        get => _endTimestamp;
        set { _endTimestamp = value; OnPropertyChanged(nameof(EndTime)); OnPropertyChanged(nameof(EndTimestamp)); }
    }

    [NodeSetting(DisplayName = "Minimum Timestamp", ReadOnly = true)]
    [Browsable(false)]
    public uint MinTimestamp
    {
        get => _minTimestamp;
        set { _minTimestamp = value; OnPropertyChanged(nameof(MinTime)); OnPropertyChanged(nameof(MinTimestamp)); }
    }

    [NodeSetting(DisplayName = "Maximum Timestamp", ReadOnly = true)]
    [Browsable(false)]
    public uint MaxTimestamp
    {
        get => _maxTimestamp;
        set { _maxTimestamp = value; OnPropertyChanged(nameof(MaxTime)); OnPropertyChanged(nameof(MaxTimestamp)); }
    }

    /// <summary>
    /// System times count milliseconds rather than seconds and are held as 64-bit values.
    /// </summary>
    [NodeSetting(DisplayName = "Start Systime", ReadOnly = true)]
    [Browsable(false)]
    public ulong StartSystime
    {
        get => _startSystime;
        set { _startSystime = value; OnPropertyChanged(nameof(StartUptime)); OnPropertyChanged(nameof(StartSystime)); }
    }

    [NodeSetting(DisplayName = "End Systime", ReadOnly = true)]
    [Browsable(false)]
    public ulong EndSystime
    {
        get => _endSystime;
        set { _endSystime = value; OnPropertyChanged(nameof(EndUptime)); OnPropertyChanged(nameof(EndSystime)); }
    }

    [NodeSetting(DisplayName = "Minimum Systime", ReadOnly = true)]
    [Browsable(false)]
    public ulong MinSystime
    {
        get => _minSystime;
        set { _minSystime = value; OnPropertyChanged(nameof(MinUptime)); OnPropertyChanged(nameof(MinSystime)); }
    }

    [NodeSetting(DisplayName = "Maximum Systime", ReadOnly = true)]
    [Browsable(false)]
    public ulong MaxSystime
    {
        get => _maxSystime;
        set { _maxSystime = value; OnPropertyChanged(nameof(MaxUptime)); OnPropertyChanged(nameof(MaxSystime)); }
    }

    //return the timestamp as a DateTime

    [NodeSetting(DisplayName = "Start Time", ReadOnly = true)]
    public DateTime? StartTime => MatterTimestampHelper.FromEpochSeconds(StartTimestamp)?.ToLocalTime();

    /// <summary>
    /// Each time property converts through the helper and then ToLocalTime; ?. keeps a null helper
    /// result null.
    /// </summary>
    [NodeSetting(DisplayName = "End Time", ReadOnly = true)]
    public DateTime? EndTime => MatterTimestampHelper.FromEpochSeconds(EndTimestamp)?.ToLocalTime();

    [NodeSetting(DisplayName = "Min Time", ReadOnly = true)]
    public DateTime? MinTime => MatterTimestampHelper.FromEpochSeconds(MinTimestamp)?.ToLocalTime();

    [NodeSetting(DisplayName = "Max Time", ReadOnly = true)]
    public DateTime? MaxTime => MatterTimestampHelper.FromEpochSeconds(MaxTimestamp)?.ToLocalTime();

    //return the systime as an uptime

    [NodeSetting(DisplayName = "Start Uptime", ReadOnly = true)]
    public TimeSpan? StartUptime => MatterTimestampHelper.FromMilliseconds(StartSystime);

    /// <summary>
    /// The uptime properties hand the raw millisecond count to the helper unchanged.
    /// </summary>
    [NodeSetting(DisplayName = "End Uptime", ReadOnly = true)]
    public TimeSpan? EndUptime => MatterTimestampHelper.FromMilliseconds(EndSystime);

    [NodeSetting(DisplayName = "Min Uptime", ReadOnly = true)]
    public TimeSpan? MinUptime => MatterTimestampHelper.FromMilliseconds(MinSystime);

    [NodeSetting(DisplayName = "Max Uptime", ReadOnly = true)]
    public TimeSpan? MaxUptime => MatterTimestampHelper.FromMilliseconds(MaxSystime);

    protected override void SetAttribute(uint attributeId, object value)
    {
        var attribute = (AttributeId)attributeId;
        switch (attribute)
        {
            case AttributeId.MeasurementType:
                // Converting to byte first makes a value above 255 throw OverflowException before
                // the cast. A byte that names no defined member still casts without error.
                byte measurementTypeValue = Convert.ToByte(value);
                MeasurementType = (MeasurementTypeEnum)measurementTypeValue;
                break;
            case AttributeId.Min:
                // Convert.ToInt64 keeps the sign, so a negative bound such as -500 stays negative.
                MinRaw = Convert.ToInt64(value);
                break;
            case AttributeId.Max:
                MaxRaw = Convert.ToInt64(value);
                break;
            case AttributeId.StartTimestamp:
                // Timestamps use Convert.ToUInt32 and reject negative input with
                // OverflowException.
                StartTimestamp = Convert.ToUInt32(value);
                break;
            case AttributeId.EndTimestamp:
                EndTimestamp = Convert.ToUInt32(value);
                break;
            case AttributeId.MinTimestamp:
                MinTimestamp = Convert.ToUInt32(value);
                break;
            case AttributeId.MaxTimestamp:
                MaxTimestamp = Convert.ToUInt32(value);
                break;
            case AttributeId.StartSystime:
                // System times use Convert.ToUInt64 for the wider millisecond range.
                StartSystime = Convert.ToUInt64(value);
                break;
            case AttributeId.EndSystime:
                EndSystime = Convert.ToUInt64(value);
                break;
            case AttributeId.MinSystime:
                MinSystime = Convert.ToUInt64(value);
                break;
            case AttributeId.MaxSystime:
                MaxSystime = Convert.ToUInt64(value);
                break;
        }
    }
}
