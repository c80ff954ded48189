/*
 * Describes one channel with an optional index, a major and minor number and an identifier text.
 * JSON enters through the JObject constructor and the base class's ParseAttributes. SetAttribute
 * maps ids 0 to 3 onto the four properties. MajorNumber and MinorNumber feed the computed Summary,
 * so their setters raise a notification for Summary as well as for themselves.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentControl;

[Serializable]
public class BlockChannelStruct : StructBase
{
    private ushort? _blockChannelIndex;
    private ushort _majorNumber;
    private ushort _minorNumber;
    private string _identifier = string.Empty;

    public BlockChannelStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public BlockChannelStruct()
    {
    }

    public BlockChannelStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// For MajorNumber 7 and MinorNumber 2 this gives "7.2". Identifier and BlockChannelIndex do
    /// not appear in it.
    /// </summary>
    protected override string Summary => $"{MajorNumber}.{MinorNumber}";

    [NodeSetting(DisplayName = "Block Channel Index", ReadOnly = true)]
    public ushort? BlockChannelIndex
    {
        get => _blockChannelIndex;
        set
        {
            _blockChannelIndex = value;
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Major Number", ReadOnly = true)]
    public ushort MajorNumber
    {
        get => _majorNumber;
        set
        {
            _majorNumber = value;
            // Summary is derived and has no setter, so it must be announced from each property it
            // reads.
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Minor Number", ReadOnly = true)]
    public ushort MinorNumber
    {
        get => _minorNumber;
        set
        {
            _minorNumber = value;
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Identifier", ReadOnly = true)]
    public string Identifier
    {
        get => _identifier;
        set
        {
            _identifier = value;
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        // Ids above 3 match no case and are ignored.
        switch ((AttributeId)attributeId)
        {
            case AttributeId.BlockChannelIndex:
                // The property is nullable, but Convert.ToUInt16 maps a null value to 0, so this
                // path always stores a number. Values above 65535 throw OverflowException.
                BlockChannelIndex = Convert.ToUInt16(value);
                break;
            case AttributeId.MajorNumber:
                MajorNumber = Convert.ToUInt16(value);
                break;
            case AttributeId.MinorNumber:
                MinorNumber = Convert.ToUInt16(value);
                break;
            case AttributeId.Identifier:
                // A null value becomes an empty string, and any non-string value throws
                // InvalidCastException.
                Identifier = (string?)value ?? string.Empty;
                break;
        }
    }

    private enum AttributeId
    {
        BlockChannelIndex = 0x0,
        MajorNumber = 0x1,
        MinorNumber = 0x2,
        Identifier = 0x3
    }
}
