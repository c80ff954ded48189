/*
 * Holds the reset moments of cumulative imported and exported energy. Each moment is kept both as
 * a 32-bit seconds timestamp and as a 64-bit millisecond system time. The JObject constructor
 * hands its data to the base ParseAttributes, and SetAttribute converts each value by its numeric
 * id into one of four raw properties. Every raw setter announces the computed DateTime or TimeSpan
 * property built from it, so bound views refresh both the hidden raw value and its readable form.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ElectricalEnergyMeasurement;

/// <summary>
/// Represents the times at which the cumulative imported and exported energy were reset.
/// </summary>
[Serializable]
public class CumulativeEnergyResetStruct : StructBase
{
    private uint _importedResetTimestamp;
    private uint _exportedResetTimestamp;
    private ulong _importedResetSystime;
    private ulong _exportedResetSystime;

    public CumulativeEnergyResetStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public CumulativeEnergyResetStruct() : base() { }

    public CumulativeEnergyResetStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Numeric ids used as keys for incoming values. SetAttribute casts the uint id to this enum,
    /// so an id outside 0 to 3 matches no case and is ignored.
    /// </summary>
    private enum AttributeId
    {
        ImportedResetTimestamp = 0,
        ExportedResetTimestamp = 1,
        ImportedResetSystime = 2,
        ExportedResetSystime = 3
    }

    protected override string Summary => $"Imported {ImportedResetTime} / exported {ExportedResetTime}";

    [NodeSetting(DisplayName = "Imported Reset Timestamp", ReadOnly = true)]
    [Browsable(false)]
    public uint ImportedResetTimestamp
    {
        get => _importedResetTimestamp;
        // Summary embeds ImportedResetTime, so both computed properties are announced along with
        // the raw one; leaving either out would leave a bound display stale.
        set { _importedResetTimestamp = value; OnPropertyChanged(nameof(ImportedResetTime)); OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(ImportedResetTimestamp)); }
    }

    [NodeSetting(DisplayName = "Exported Reset Timestamp", ReadOnly = true)]
    [Browsable(false)]
    public uint ExportedResetTimestamp
    {
        get => _exportedResetTimestamp;
        set { _exportedResetTimestamp = value; OnPropertyChanged(nameof(ExportedResetTime)); OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(ExportedResetTimestamp)); }
    }

    [NodeSetting(DisplayName = "Imported Reset Systime", ReadOnly = true)]
    [Browsable(false)]
    public ulong ImportedResetSystime
    {
        get => _importedResetSystime;
        // Summary does not use system time, so this setter announces only the derived uptime and
        // the raw value.
        set { _importedResetSystime = value; OnPropertyChanged(nameof(ImportedResetUptime)); OnPropertyChanged(nameof(ImportedResetSystime)); }
    }

    [NodeSetting(DisplayName = "Exported Reset Systime", ReadOnly = true)]
    [Browsable(false)]
    public ulong ExportedResetSystime
    {
        get => _exportedResetSystime;
        set { _exportedResetSystime = value; OnPropertyChanged(nameof(ExportedResetUptime)); OnPropertyChanged(nameof(ExportedResetSystime)); }
    }

    //return the timestamp as a DateTime

    [NodeSetting(DisplayName = "Imported Reset Time", ReadOnly = true)]
    public DateTime? ImportedResetTime => MatterTimestampHelper.FromEpochSeconds(ImportedResetTimestamp)?.ToLocalTime();

    /// <summary>
    /// As with ImportedResetTime, ?. passes a null helper result through as null rather than
    /// calling ToLocalTime on it.
    /// </summary>
    [NodeSetting(DisplayName = "Exported Reset Time", ReadOnly = true)]
    public DateTime? ExportedResetTime => MatterTimestampHelper.FromEpochSeconds(ExportedResetTimestamp)?.ToLocalTime();

    //return the systime as an uptime

    [NodeSetting(DisplayName = "Imported Reset Uptime", ReadOnly = true)]
    public TimeSpan? ImportedResetUptime => MatterTimestampHelper.FromMilliseconds(ImportedResetSystime);

    /// <summary>
    /// Both uptimes pass the raw system time to the helper unchanged and expose its nullable
    /// TimeSpan. Only the matching Systime setter announces them.
    /// </summary>
    [NodeSetting(DisplayName = "Exported Reset Uptime", ReadOnly = true)]
    public TimeSpan? ExportedResetUptime => MatterTimestampHelper.FromMilliseconds(ExportedResetSystime);

    protected override void SetAttribute(uint attributeId, object value)
    {
        var attribute = (AttributeId)attributeId;
        switch (attribute)
        {
            case AttributeId.ImportedResetTimestamp:
                // Convert.ToUInt32 throws OverflowException for a negative or too-large value.
                // Assigning through the property rather than the field makes the notices fire.
                ImportedResetTimestamp = Convert.ToUInt32(value);
                break;
            case AttributeId.ExportedResetTimestamp:
                ExportedResetTimestamp = Convert.ToUInt32(value);
                break;
            case AttributeId.ImportedResetSystime:
                // The 64-bit system times use Convert.ToUInt64, which likewise rejects negative
                // input with OverflowException.
                ImportedResetSystime = Convert.ToUInt64(value);
                break;
            case AttributeId.ExportedResetSystime:
                ExportedResetSystime = Convert.ToUInt64(value);
                break;
        }
    }
}
