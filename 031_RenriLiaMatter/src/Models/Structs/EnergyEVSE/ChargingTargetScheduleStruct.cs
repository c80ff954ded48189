/*
 * Groups charging targets under a day-of-week bitmap. The bitmap arrives as a byte. The targets
 * arrive as a JSON array, and each element is parsed into a ChargingTargetStruct through its
 * JObject constructor and appended to the list. Summary reflects only the bitmap.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Bitmaps.EnergyEVSE;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.EnergyEVSE;

/// <summary>
/// Represents a schedule for EV charging targets
/// </summary>
[Serializable]
public class ChargingTargetScheduleStruct : StructBase
{
    private TargetDayOfWeekBitmap _dayOfWeekForSequence;
    /// <summary>
    /// Starts as an empty list on every constructor path, so SetAttribute can append to it without
    /// a null check.
    /// </summary>
    private List<ChargingTargetStruct> _chargingTargets = new List<ChargingTargetStruct>();

    public ChargingTargetScheduleStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ChargingTargetScheduleStruct() : base() { }

    public ChargingTargetScheduleStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    private enum AttributeId
    {
        DayOfWeekForSequence = 0,
        ChargingTargets = 1
    }

    protected override string Summary => DayOfWeekForSequence.ToString();

    [NodeSetting(DisplayName = "Day Of Week for Sequence", ReadOnly = true)]
    public TargetDayOfWeekBitmap DayOfWeekForSequence
    {
        get => _dayOfWeekForSequence;
        set
        {
            _dayOfWeekForSequence = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(DayOfWeekForSequence));
        }
    }

    [NodeSetting(DisplayName = "Charging Targets", ReadOnly = true)]
    public List<ChargingTargetStruct> ChargingTargets
    {
        get => _chargingTargets;
        set
        {
            // Only replacing the whole list raises a notice; adding items to it through Add raises
            // none.
            _chargingTargets = value; OnPropertyChanged(nameof(ChargingTargets));
        }
    }

    protected override void SetAttribute(uint attributeId, object value)
    {
        var attribute = (AttributeId)attributeId;
        switch (attribute)
        {
            case AttributeId.DayOfWeekForSequence:
                // The byte is cast straight to the bitmap, so any combination of day bits is kept
                // as it arrives.
                DayOfWeekForSequence = (TargetDayOfWeekBitmap)Convert.ToByte(value);
                break;
            case AttributeId.ChargingTargets:
                {
                    // value is an array, deserialize to list of ChargingTargetStruct
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        // A null value becomes an empty JArray, so no targets are added. A value
                        // that is not a JArray, or an element that is not a JObject, throws
                        // InvalidCastException. Entries are appended to whatever the list already
                        // holds.
                        var chargingTarget = new ChargingTargetStruct((JObject)item);
                        ChargingTargets.Add(chargingTarget);
                    }
                }
                break;
        }
    }
}
