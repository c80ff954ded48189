using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BOSCommon.Node.Attributes;

namespace RenriLia.EIB.DPT;

/// <summary>
/// DPT231 000 4 Octet ASCII data point.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "231.000 4 Octet ASCII", Icon = "DeviceString.svg", Info = "Object for exchanging data with values of type DPT4OctetASCIIType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT4OctetASCII : Common.EIBDataPoint
{
    #region Constructors

    /// <summary>
    /// Creates a new instance of <see cref="DPT4OctetASCII"/>.
    /// </summary>
    public DPT4OctetASCII()
    {
        // Starts from an empty string so that the Value getter's cast never meets null.
        ValueObject = "";
    }

    /// <summary>
    /// Constructor required by the serialization mechanism.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="ctxt"></param>
    public DPT4OctetASCII(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    #endregion Constructors

    #region Methods

    protected override void OnCreate()
    {
        base.OnCreate();

        ValueObject = "";
        ValueType = DPT4OctetASCIIType.LocaleASCII;
    }

    #endregion Methods

    #region Properties

    private DPT4OctetASCIIType valueType;

    /// <summary>
    /// Value type of the data point.
    /// </summary>
    [NodeSetting(DisplayName = "Value Type", Category = "	Value", Description = "Sub type of the data point.")]
    public DPT4OctetASCIIType ValueType
    {
        get => valueType;
        set
        {
            valueType = value;
            OnPropertyChanged(nameof(ValueType));
        }
    }

    /// <summary>
    /// Current object's value.
    /// </summary>
    [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
    public string Value
    {
        // The cast assumes ValueObject holds a string.
        get => (string)ValueObject;
        set
        {
            // While setter actions are off, the text is only stored and nothing is sent.
            if (!PropertiesSetterActionEnabled)
            {
                ValueObject = value;
                return;
            }

            OnDataSend(value, false);
        }
    }

    /// <summary>
    /// Retrieves the data being stored by the object from the byte format used to send/receive data from the EIB bus.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override object GetReceivedValue(byte[] data)
    {
        // Decodes every byte it receives, with no limit of four; any byte above 127 becomes '?'.
        return Encoding.ASCII.GetString(data);
    }

    public override byte[] GetSendData(object value)
    {
        var temp = (string)value;
        // Cuts the text to its first four characters, so "ABCDE" is sent as "ABCD". Shorter text
        // gives a shorter frame with no padding, and characters outside ASCII become '?'.
        return Encoding.ASCII.GetBytes(temp).Take(4).ToArray();
    }

    public override void SetValueType(int typeNumber)
    {
        // An undefined type number leaves ValueType as it is.
        if (Enum.IsDefined(typeof(DPT4OctetASCIIType), typeNumber))
            ValueType = (DPT4OctetASCIIType)typeNumber;
    }

    #endregion Properties
}
