/*
 * Exchanges a two-character ASCII text. Value reads ValueObject as a string. Writing it either
 * stores the string locally or, with setter actions enabled, hands it to OnDataSend, where
 * GetSendData encodes it. GetReceivedValue decodes received bytes to a string. ValueType is kept
 * only as a setting and does not change the encoding.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "234.000 2 Octet ASCII", Icon = "DeviceString.svg",
    Info = "Object for exchanging data with values of type DPT2OctetASCIIType.",
    Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT2OctetASCII : EIBDataPoint
{
    /// <summary>
    ///     Value type
    /// </summary>
    private DPT2OctetASCIIType _valueType;

    public DPT2OctetASCII()
    {
        // Starting from an empty string means Value returns "" before anything is received.
        ValueObject = "";
    }

    public DPT2OctetASCII(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        ValueObject = "";
        ValueType = DPT2OctetASCIIType.LanguageCodeAlpha2;
    }

    /// <summary>
    ///     Gets or sets value type of data point
    /// </summary>
    [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
    public DPT2OctetASCIIType ValueType
    {
        get => _valueType;
        set
        {
            _valueType = value;
            OnPropertyChanged(nameof(ValueType));
        }
    }

    /// <summary>
    ///     Gets or sets the value of the data point
    /// </summary>
    [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
    public string Value
    {
        // ValueObject must hold a string; a value of another type makes this cast throw.
        get => (string)ValueObject;
        set
        {
            if (!PropertiesSetterActionEnabled)
            {
                ValueObject = value;
                return;
            }

            OnDataSend(value);
        }
    }

    public override object GetReceivedValue(byte[] data)
    {
        // Every received byte is decoded, with no length limit; bytes above 0x7F become '?'.
        return Encoding.ASCII.GetString(data);
    }

    public override byte[] GetSendData(object value)
    {
        var text = (string)value;
        // Only the first two encoded bytes are sent: "ABC" sends "AB", and a one-character string
        // sends a single byte. Characters outside ASCII are encoded as '?'.
        return Encoding.ASCII.GetBytes(text).Take(2).ToArray();
    }

    public override void SetValueType(int typeNumber)
    {
        // Type numbers that are not defined in the enum are ignored.
        if (Enum.IsDefined(typeof(DPT2OctetASCIIType), typeNumber))
        {
            ValueType = (DPT2OctetASCIIType)typeNumber;
        }
    }
}
