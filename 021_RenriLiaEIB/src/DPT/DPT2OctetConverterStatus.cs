/*
 * Maps a two-byte DALI converter status to its fields in both directions. Each field has a
 * property whose setter raises a change notification. DataChanged unpacks a received array through
 * those setters, and GetSendData packs the current property values back into the same bit
 * positions, so the two methods must stay in step when a field moves. Byte 0 holds the converter
 * mode in its high nibble and two hardwired flags in its lowest bits. Byte 1 holds three two-bit
 * test states and a two-bit failure code.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using RenriLia.EIB.DPT.Enums;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "244.600 DALI Converter Status", Icon = "DeviceAlarmInfo.svg",
    Info = "DPT for DALI emergency lighting.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT2OctetConverterStatus : EIBDataPoint
{
    private DPT244600.ConverterMode converterMode;
    private bool hardwiredInhibit;
    private bool hardwiredSwitch;
    private DPT244600.TestPending functionTest;
    private DPT244600.TestPending durationTest;
    private DPT244600.TestPending partialDurationTest;
    private DPT244600.ConverterFailure converterFailure;

    public DPT2OctetConverterStatus()
    {
    }

    public DPT2OctetConverterStatus(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    [NodeValue(DisplayName = "Converter Mode")]
    public DPT244600.ConverterMode ConverterMode
    {
        get => converterMode;
        set
        {
            converterMode = value;
            OnPropertyChanged(nameof(ConverterMode));
        }
    }

    [NodeValue(DisplayName = "Hardwired Inhibit")]
    public bool HardwiredInhibit
    {
        get => hardwiredInhibit;
        set
        {
            hardwiredInhibit = value;
            OnPropertyChanged(nameof(HardwiredInhibit));
        }
    }

    [NodeValue(DisplayName = "Hardwired Switch")]
    public bool HardwiredSwitch
    {
        get => hardwiredSwitch;
        set
        {
            hardwiredSwitch = value;
            OnPropertyChanged(nameof(HardwiredSwitch));
        }
    }

    [NodeValue(DisplayName = "Function Test Pending")]
    public DPT244600.TestPending FunctionTestPending
    {
        get => functionTest;
        set
        {
            functionTest = value;
            OnPropertyChanged(nameof(FunctionTestPending));
        }
    }

    [NodeValue(DisplayName = "Duration Test Pending")]
    public DPT244600.TestPending DurationTestPending
    {
        get => durationTest;
        set
        {
            durationTest = value;
            OnPropertyChanged(nameof(DurationTestPending));
        }
    }

    [NodeValue(DisplayName = "Partial Duration Test Pending")]
    public DPT244600.TestPending PartialDurationTestPending
    {
        get => partialDurationTest;
        set
        {
            partialDurationTest = value;
            OnPropertyChanged(nameof(PartialDurationTestPending));
        }
    }

    [NodeValue(DisplayName = "Converter Failure")]
    public DPT244600.ConverterFailure ConverterFailure
    {
        get => converterFailure;
        set
        {
            converterFailure = value;
            OnPropertyChanged(nameof(ConverterFailure));
        }
    }

    public override object GetReceivedValue(byte[] data)
    {
        return data;
    }

    /// <summary>
    /// Needs a byte array of at least two bytes; another type or a shorter array throws.
    /// </summary>
    public override void DataChanged(object newValue)
    {
        var rawValue = (byte[])newValue;
        // The enum cast does no check, so a nibble without a named ConverterMode is kept as a
        // plain number.
        ConverterMode = (DPT244600.ConverterMode)((rawValue[0] & 0xF0) >> 4);
        HardwiredInhibit = (rawValue[0] & 0x01) == 0x01;
        // Bits 2 and 3 of byte 0 are not read.
        HardwiredSwitch = (rawValue[0] & 0x02) == 0x02;
        // Example: byte 1 = 0x9E gives function test 2, duration test 1, partial duration test 3
        // and failure 2.
        PartialDurationTestPending = (DPT244600.TestPending)((rawValue[1] & 0x0C) >> 2);
        DurationTestPending = (DPT244600.TestPending)((rawValue[1] & 0x30) >> 4);
        FunctionTestPending = (DPT244600.TestPending)((rawValue[1] & 0xC0) >> 6);
        ConverterFailure = (DPT244600.ConverterFailure)(rawValue[1] & 0x03);
    }

    /// <summary>
    /// Builds the telegram from the current properties; the value argument is not read.
    /// </summary>
    public override byte[] GetSendData(object value)
    {
        var rawValue = new byte[2];
        // The shift and mask keep the mode in the high nibble, and a value above 15 loses its
        // upper bits. Bits 2 and 3 stay zero.
        rawValue[0] = (byte)(((int)ConverterMode << 4) & 0xF0);
        if (HardwiredInhibit)
        {
            rawValue[0] |= 0x01;
        }

        if (HardwiredSwitch)
        {
            rawValue[0] |= 0x02;
        }

        // Each mask limits its enum to two bits: a value of 5 shifted by 2 is 0x14, which masks to
        // 0x04.
        rawValue[1] |= (byte)(((int)PartialDurationTestPending << 2) & 0x0C);
        rawValue[1] |= (byte)(((int)DurationTestPending << 4) & 0x30);
        rawValue[1] |= (byte)(((int)FunctionTestPending << 6) & 0xC0);
        rawValue[1] |= (byte)((int)ConverterFailure & 0x03);
        return rawValue;
    }

    /// <summary>
    /// No sub types; the type number is ignored.
    /// </summary>
    public override void SetValueType(int typeNumber)
    {
    }
}
