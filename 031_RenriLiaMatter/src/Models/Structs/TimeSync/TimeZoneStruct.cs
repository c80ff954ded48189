/*
 * Holds one time zone entry read from JSON: attribute 0 is the offset, 1 the time the entry takes
 * effect and 2 the name. The effective time is stored raw and shown as a local DateTime converted
 * by MatterTimestampHelper, with the raw value hidden from the grid. The name serves as the
 * summary, so an unnamed entry displays as its type name.
 */
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.TimeSync;

[Serializable]
public class TimeZoneStruct : StructBase
{
    private int _mOffset;
    private ulong _mValidAt;
    private string _mName = string.Empty;

    public TimeZoneStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public TimeZoneStruct()
    {
    }

    public TimeZoneStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override string? Summary => Name;

    [NodeSetting(DisplayName = "Offset", ReadOnly = true)]
    public int Offset
    {
        get => _mOffset;
        set
        {
            _mOffset = value;
            OnPropertyChanged(nameof(Offset));
        }
    }

    [NodeSetting(ReadOnly = true, Hidden = true)]
    [Browsable(false)]
    public ulong ValidAtRaw
    {
        get => _mValidAt;
        set
        {
            _mValidAt = value;
            // ValidAt derives from this value and is notified so its display refreshes.
            OnPropertyChanged(nameof(ValidAt));
            OnPropertyChanged(nameof(ValidAtRaw));
        }
    }

    [NodeSetting(DisplayName = "Valid At", ReadOnly = true)]
    public DateTime? ValidAt => MatterTimestampHelper.FromEpochMicroseconds(ValidAtRaw)?.ToLocalTime();

    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => _mName;
        set
        {
            _mName = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Name));
        }
    }

    protected override void SetAttribute(uint attributeId, object value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.Offset:
                Offset = Convert.ToInt32(value);
                break;
            case AttributeId.ValidAt:
                ValidAtRaw = Convert.ToUInt64(value);
                break;
            case AttributeId.Name:
                // Unlike the other text fields, this is a cast, not a conversion. A JSON null
                // becomes an empty name, while a number throws and is logged by ParseAttributes.
                Name = (string)value ?? string.Empty;
                break;
        }
    }

    private enum AttributeId
    {
        Offset = 0,
        ValidAt = 1,
        Name = 2
    }
}
