/*
 * Exchanges a three-byte value made of a two-byte time and a one-byte percent or tariff, read
 * according to the selected ValueType. Both parts live in fields and are mirrored into ValueObject
 * as a boxed SendData struct through UpdateValueObject. Setting a part with setter actions enabled
 * sends a new SendData built from that part and the other current part. GetSendData encodes the
 * struct, scaling and clamping each part for the telegram. DataChanged accepts either a SendData
 * or the received bytes, decodes them the reverse way and forces change notifications for both
 * parts.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "225.000 2 Octet with 1 Octet Unsigned", Icon = "DeviceInteger.svg",
    Info = "Object for exchanging data with values of type DPT2Octet1OctetUnsignedType.",
    Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT2Octet1OctetUnsigned : EIBDataPoint
{
    /// <summary>
    ///     Time value
    /// </summary>
    private uint _timeValue;

    /// <summary>
    ///     Percent or tariff
    /// </summary>
    private double _percentOrTariff;

    /// <summary>
    ///     Value type
    /// </summary>
    private DPT2Octet1OctetUnsignedType _valueType;

    /// <summary>
    /// Defaults the sub type to scaling speed.
    /// </summary>
    public DPT2Octet1OctetUnsigned()
    {
        ValueType = DPT2Octet1OctetUnsignedType.ScalingSpeed;
    }

    public DPT2Octet1OctetUnsigned(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Sets the sub type again and seeds ValueObject with a zeroed SendData, so UpdateValueObject
    /// has a struct to copy.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        ValueType = DPT2Octet1OctetUnsignedType.ScalingSpeed;
        ValueObject = new SendData();
    }

    /// <summary>
    ///     Gets or sets value type of data point
    /// </summary>
    [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
    public DPT2Octet1OctetUnsignedType ValueType
    {
        get => _valueType;
        set
        {
            _valueType = value;
            OnPropertyChanged(nameof(ValueType));
        }
    }

    /// <summary>
    ///     First two most significant bytes. It could be time period or delay time.
    /// </summary>
    [NodeValue(DisplayName = "Time Value",
        Description = "First two most significant bytes. It could be time period or delay time.")]
    public uint TimeValue
    {
        get => _timeValue;
        set
        {
            // With setter actions disabled the value is stored and mirrored into ValueObject.
            // Otherwise only a send is requested, pairing the new time with the current
            // PercentOrTariff, and the field is not changed here; DataChanged accepts a SendData
            // and stores both parts.
            if (!PropertiesSetterActionEnabled)
            {
                _timeValue = value;
                UpdateValueObject(timeValue: value);
                return;
            }

            OnDataSend(new SendData(value, PercentOrTariff));
        }
    }

    /// <summary>
    ///     Last byte. It could be a percent or tariff.
    /// </summary>
    [NodeValue(DisplayName = "Percent/Tariff", Description = "Last byte. It could be a percent or tariff.")]
    public double PercentOrTariff
    {
        get => _percentOrTariff;
        set
        {
            if (!PropertiesSetterActionEnabled)
            {
                _percentOrTariff = value;
                UpdateValueObject(percentOrTariff: value);
                return;
            }

            // The time part keeps its current value, so changing one part never resets the other
            // in the telegram.
            OnDataSend(new SendData(TimeValue, value));
        }
    }

    public override object GetReceivedValue(byte[] data)
    {
        return data;
    }

    public override void DataChanged(object newValue)
    {
        // A SendData is taken over as it is, with no scaling.
        if (newValue is SendData sendData)
        {
            _timeValue = sendData.TimeValue;
            _percentOrTariff = sendData.PercentOrTariff;
            UpdateValueObject(_timeValue, _percentOrTariff);
            Host.ForcePropertyChange(nameof(TimeValue));
            Host.ForcePropertyChange(nameof(PercentOrTariff));
            return;
        }

        // Any other value must be a byte array of at least three bytes; the cast or the indexing
        // throws otherwise.
        var bytes = (byte[])newValue;
        // time value is 2 bytes; uint, as scaling speed's 100 ms steps reach 6553500
        var timeValue = (uint)(bytes[1] + (bytes[0] << 8));
        if (ValueType == DPT2Octet1OctetUnsignedType.ScalingSpeed)
        {
            // Example: raw 700 × 100 = 70000.
            timeValue *= 100;
        }

        // convert percent or tariff value
        double percentOrTariff = bytes[2];
        // For other sub types the raw byte stays as the value, from 0 to 255.
        if (ValueType == DPT2Octet1OctetUnsignedType.PercentU88 ||
            ValueType == DPT2Octet1OctetUnsignedType.RelativeValue1Octet)
        {
            // Example: byte 128 gives 128 / 255 × 100 = 50.196, which rounds to 50.2.
            percentOrTariff = bytes[2] / 255d * 100;
            percentOrTariff = Math.Round(percentOrTariff, 1);
        }

        _timeValue = timeValue;
        _percentOrTariff = percentOrTariff;
        UpdateValueObject(_timeValue, _percentOrTariff);
        Host.ForcePropertyChange(nameof(TimeValue));
        Host.ForcePropertyChange(nameof(PercentOrTariff));
    }

    /// <summary>
    /// Encodes a SendData into three bytes; an argument of any other type is rejected with
    /// ArgumentException.
    /// </summary>
    public override byte[] GetSendData(object value)
    {
        // The struct is unboxed into a local copy, so the clamping below changes only that copy
        // and not ValueObject.
        if (value is not SendData sendData)
        {
            throw new ArgumentException($"Value must be of type {nameof(SendData)}.", nameof(value));
        }

        var timeValue = sendData.TimeValue;
        // scaling speed is multiplied by 100, so we need to divide it by 100
        if (ValueType == DPT2Octet1OctetUnsignedType.ScalingSpeed)
        {
            // Integer division truncates: 70050 becomes 700, which DataChanged turns back into
            // 70000.
            timeValue /= 100;
        }

        // check the range of the value: the telegram holds 2 bytes
        if (timeValue > ushort.MaxValue)
            timeValue = ushort.MaxValue;

        // convert the time value to 2 bytes
        var timeValueBytes = BitConverter.GetBytes(timeValue);
        var data = new byte[3];
        // On a little-endian platform GetBytes puts the low byte first, so index 1 goes out first
        // as the high byte. For example, 700 gives 0x02, 0xBC.
        data[0] = timeValueBytes[1];
        data[1] = timeValueBytes[0];

        if (ValueType == DPT2Octet1OctetUnsignedType.PercentU88 ||
            ValueType == DPT2Octet1OctetUnsignedType.RelativeValue1Octet)
        {
            // check the range of the value
            if (sendData.PercentOrTariff > 100)
                sendData.PercentOrTariff = 100;
            if (sendData.PercentOrTariff < 0)
                sendData.PercentOrTariff = 0;
            // Dividing by 100/255 maps 0–100 % onto 0–255: 50.2 / 0.392157 = 128.01, which rounds
            // to 128.
            var percentByte = (byte)Math.Round(sendData.PercentOrTariff / 0.39215686274509803, 0);
            data[2] = percentByte;
        }
        else
        {
            if (sendData.PercentOrTariff > 254)
                sendData.PercentOrTariff = 254;
            if (sendData.PercentOrTariff < 0)
                sendData.PercentOrTariff = 0;
            // Tariff values are clamped to 0–254 and the cast truncates, so 12.7 sends 12.
            data[2] = (byte)sendData.PercentOrTariff;
        }

        return data;
    }

    public override void SetValueType(int typeNumber)
    {
        // Type numbers that are not defined in the enum are ignored, and the current sub type
        // stays.
        if (Enum.IsDefined(typeof(DPT2Octet1OctetUnsignedType), typeNumber))
        {
            ValueType = (DPT2Octet1OctetUnsignedType)typeNumber;
        }
    }

    /// <summary>
    /// Updates one or both parts of the boxed SendData; a null argument leaves that part unchanged.
    /// </summary>
    private void UpdateValueObject(uint? timeValue = null, double? percentOrTariff = null)
    {
        // SendData is a struct, so this works on a copy (or on a new zeroed value if ValueObject
        // holds something else). The copy must be boxed back into ValueObject for the change to
        // persist.
        var sendData = ValueObject is SendData data ? data : new SendData();
        if (timeValue != null) sendData.TimeValue = timeValue.Value;
        if (percentOrTariff != null) sendData.PercentOrTariff = percentOrTariff.Value;

        ValueObject = sendData;
    }

    /// <summary>
    /// Value pair carried through OnDataSend and ValueObject. The time is as TimeValue shows it,
    /// already multiplied by 100 for scaling speed.
    /// </summary>
    private struct SendData(uint timeValue, double percentOrTariff)
    {
        internal uint TimeValue = timeValue;
        internal double PercentOrTariff = percentOrTariff;
    }
}
