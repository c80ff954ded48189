#region

using System;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

#endregion

namespace RenriLia.Matter.Models.Structs.ScenesManagement;

/// <summary>
///     Struct representing a list of extension fields to be read or written in the Scenes Management Cluster
/// </summary>
[Serializable]
public class AttributeValuePairStruct : StructBase
{
    /// <summary>
    /// Each typed value has its own field; the parsed JSON decides which are set, and the others
    /// keep their default of 0.
    /// </summary>
    private uint _attributeId;
    private byte _valueUnsigned8;
    private sbyte _valueSigned8;
    private ushort _valueUnsigned16;
    private short _valueSigned16;
    private uint _valueUnsigned32;
    private int _valueSigned32;
    private ulong _valueUnsigned64;
    private long _valueSigned64;

    /// <summary>
    ///     Creates a new instance of the AttributeValuePairStruct with the values of the provided JObject
    /// </summary>
    /// <param name="jObject"> The JObject containing the values </param>
    public AttributeValuePairStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    /// <summary>
    ///     Creates a new instance of the AttributeValuePairStruct
    /// </summary>
    public AttributeValuePairStruct() { }

    /// <summary>
    ///     Custom deserialization constructor for a <see cref="AttributeValuePairStruct" />
    /// </summary>
    /// <param name="info"> The serialization info containing the serialized object data </param>
    /// <param name="ctxt"> The streaming context </param>
    public AttributeValuePairStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info,
        ctxt) { }

    /// <inheritdoc />
    protected override string Summary => $"Attribute {AttributeID}";

    /// <summary>
    ///     The attribute ID. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Attribute ID", ReadOnly = true)]
    public uint AttributeID
    {
        get => _attributeId;
        set
        {
            _attributeId = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The unsigned 8 value of the attribute. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Value Unsigned 8", ReadOnly = true)]
    public byte ValueUnsigned8
    {
        get => _valueUnsigned8;
        set
        {
            _valueUnsigned8 = value;
            // None of the value fields feed Summary, so each setter raises only its own property.
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The signed 8 value of the attribute. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Value Signed 8", ReadOnly = true)]
    public sbyte ValueSigned8
    {
        get => _valueSigned8;
        set
        {
            _valueSigned8 = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The unsigned 16 value of the attribute. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Value Unsigned 16", ReadOnly = true)]
    public ushort ValueUnsigned16
    {
        get => _valueUnsigned16;
        set
        {
            _valueUnsigned16 = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The signed 16 value of the attribute. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Value Signed 16", ReadOnly = true)]
    public short ValueSigned16
    {
        get => _valueSigned16;
        set
        {
            _valueSigned16 = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The unsigned 32 value of the attribute. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Value Unsigned 32", ReadOnly = true)]
    public uint ValueUnsigned32
    {
        get => _valueUnsigned32;
        set
        {
            _valueUnsigned32 = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The signed 32 value of the attribute. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Value Signed 32", ReadOnly = true)]
    public int ValueSigned32
    {
        get => _valueSigned32;
        set
        {
            _valueSigned32 = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The unsigned 64 value of the attribute. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Value Unsigned 64", ReadOnly = true)]
    public ulong ValueUnsigned64
    {
        get => _valueUnsigned64;
        set
        {
            _valueUnsigned64 = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The signed 64 value of the attribute. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Value Signed 64", ReadOnly = true)]
    public long ValueSigned64
    {
        get => _valueSigned64;
        set
        {
            _valueSigned64 = value;
            OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    protected override void SetAttribute(uint attributeId, object value)
    {
        // Each case narrows with checked Convert methods, so a value outside the target type's
        // range throws OverflowException rather than wrapping; null converts to 0.
        switch (attributeId)
        {
            case (uint)AttributeId.AttributeID:
                AttributeID = Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.ValueUnsigned8:
                // The range is 0..255; 256 throws.
                ValueUnsigned8 = Convert.ToByte(value);
                break;
            case (uint)AttributeId.ValueSigned8:
                // The range is -128..127; a JSON value of 200 throws instead of becoming -56.
                ValueSigned8 = Convert.ToSByte(value);
                break;
            case (uint)AttributeId.ValueUnsigned16:
                // The range is 0..65535.
                ValueUnsigned16 = Convert.ToUInt16(value);
                break;
            case (uint)AttributeId.ValueSigned16:
                ValueSigned16 = Convert.ToInt16(value);
                break;
            case (uint)AttributeId.ValueUnsigned32:
                ValueUnsigned32 = Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.ValueSigned32:
                ValueSigned32 = Convert.ToInt32(value);
                break;
            case (uint)AttributeId.ValueUnsigned64:
                // Negative input throws; values above long.MaxValue are accepted here but not in
                // the signed 64 case.
                ValueUnsigned64 = Convert.ToUInt64(value);
                break;
            case (uint)AttributeId.ValueSigned64:
                ValueSigned64 = Convert.ToInt64(value);
                break;
        }
    }

    /// <summary>
    /// Tags 1 to 8 each select one width and signedness of the value; they must match the incoming
    /// JSON.
    /// </summary>
    private enum AttributeId : uint
    {
        AttributeID = 0x0,
        ValueUnsigned8 = 0x1,
        ValueSigned8 = 0x2,
        ValueUnsigned16 = 0x3,
        ValueSigned16 = 0x4,
        ValueUnsigned32 = 0x5,
        ValueSigned32 = 0x6,
        ValueUnsigned64 = 0x7,
        ValueSigned64 = 0x8
    }
}
