/*
 * Holds one daylight-saving offset entry read from JSON: attribute 0 is the offset, 1 the start of
 * its validity and 2 the optional end. Start and end are stored raw as unsigned 64-bit counts and
 * exposed as local DateTime values converted by MatterTimestampHelper. The raw properties are
 * hidden from the grid, which shows only the converted ones. No Summary is given, so the entry
 * displays as its type name.
 */
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.TimeSync;

[Serializable]
public class DSTOffsetStruct : StructBase
{
    private int _mOffset;
    private ulong _mValidStarting;
    private ulong? _mValidUntil;

    public DSTOffsetStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public DSTOffsetStruct()
    {
    }

    public DSTOffsetStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
    }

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
    public ulong ValidStartingRaw
    {
        get => _mValidStarting;
        set
        {
            _mValidStarting = value;
            // ValidStarting is computed from this value, so it needs its own change notice for
            // displays to update.
            OnPropertyChanged(nameof(ValidStarting));
            OnPropertyChanged(nameof(ValidStartingRaw));
        }
    }

    [NodeSetting(DisplayName = "Valid Starting", ReadOnly = true)]
    public DateTime? ValidStarting => MatterTimestampHelper.FromEpochMicroseconds(ValidStartingRaw)?.ToLocalTime();

    [NodeSetting(ReadOnly = true, Hidden = true)]
    [Browsable(false)]
    public ulong? ValidUntilRaw
    {
        get => _mValidUntil;
        set
        {
            _mValidUntil = value;
            // Mirrors ValidStartingRaw: the derived ValidUntil is notified first, then the raw
            // value.
            OnPropertyChanged(nameof(ValidUntil));
            OnPropertyChanged(nameof(ValidUntilRaw));
        }
    }

    [NodeSetting(DisplayName = "Valid Until", ReadOnly = true)]
    public DateTime? ValidUntil => MatterTimestampHelper.FromEpochMicroseconds(ValidUntilRaw)?.ToLocalTime();

    protected override void SetAttribute(uint attributeId, object value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.Offset:
                // A value outside the 32-bit signed range throws, and ParseAttributes logs it.
                Offset = Convert.ToInt32(value);
                break;
            case AttributeId.ValidStarting:
                ValidStartingRaw = Convert.ToUInt64(value);
                break;
            case AttributeId.ValidUntil:
                // A JSON null reaches here as a null value; Convert.ToUInt64(null) yields 0, not
                // null, so an explicit null is kept as null to leave the window open.
                ValidUntilRaw = value == null ? (ulong?)null : Convert.ToUInt64(value);
                break;
        }
    }

    private enum AttributeId
    {
        Offset = 0,
        ValidStarting = 1,
        ValidUntil = 2
    }
}
