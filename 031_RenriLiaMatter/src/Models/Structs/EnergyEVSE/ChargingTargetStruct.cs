/*
 * Describes one charging target: a time of day in minutes after midnight, a state-of-charge
 * percentage byte, and an energy amount scaled from thousandths. Values arrive by numeric id
 * through SetAttribute. The time and state-of-charge setters also announce Summary, which formats
 * them as hours and minutes with a percent.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.EnergyEVSE;

/// <summary>
/// Represents a charging target for an EV charging schedule.
/// </summary>
[Serializable]
public class ChargingTargetStruct : StructBase
{
    private ushort _targetTimeMinutesPastMidnight;
    private byte _targetSoC;
    private double _addedEnergy;

    public ChargingTargetStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ChargingTargetStruct() : base() { }

    public ChargingTargetStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Ids outside 0 to 2 fall through SetAttribute without effect.
    /// </summary>
    private enum AttributeId
    {
        TargetTimeMinutesPastMidnight = 0,
        TargetSoC = 1,
        AddedEnergy = 2
    }

    /// <summary>
    /// Integer division splits the minutes: 450 gives 450 / 60 = 7 and 450 % 60 = 30, so with a
    /// target of 80 the text is 07:30 / 80 %. D2 pads to two digits but never truncates, so 1500
    /// shows as 25:00.
    /// </summary>
    protected override string Summary => $"{TargetTimeMinutesPastMidnight / 60:D2}:{TargetTimeMinutesPastMidnight % 60:D2} / {TargetSoC} %";

    [NodeSetting(DisplayName = "Target Time Minutes Past Midnight", ReadOnly = true)]
    public ushort TargetTimeMinutesPastMidnight
    {
        get => _targetTimeMinutesPastMidnight;
        set
        {
            _targetTimeMinutesPastMidnight = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(TargetTimeMinutesPastMidnight));
        }
    }

    [NodeSetting(DisplayName = "Target SoC", ReadOnly = true)]
    public byte TargetSoC
    {
        get => _targetSoC;
        set
        {
            _targetSoC = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(TargetSoC));
        }
    }

    [NodeSetting(DisplayName = "Added Energy", ReadOnly = true, Description = "Energy to be added to the vehicle in Watt-hours (Wh).")]
    public double AddedEnergy
    {
        get => _addedEnergy;
        set
        {
            // AddedEnergy is not part of Summary, so only its own notice is raised.
            _addedEnergy = value; OnPropertyChanged(nameof(AddedEnergy));
        }
    }

    protected override void SetAttribute(uint attributeId, object value)
    {
        var attribute = (AttributeId)attributeId;
        switch (attribute)
        {
            case AttributeId.TargetTimeMinutesPastMidnight:
                // Convert.ToUInt16 throws OverflowException outside 0 to 65535; nothing further
                // limits the value to one day.
                TargetTimeMinutesPastMidnight = Convert.ToUInt16(value);
                break;
            case AttributeId.TargetSoC:
                TargetSoC = Convert.ToByte(value);
                break;
            case AttributeId.AddedEnergy:
                // Dividing by 1000.0 keeps the fraction: a raw 12345 becomes 12.345.
                AddedEnergy = Convert.ToInt64(value) / 1000.0; // convert to Wh
                break;
        }
    }
}
