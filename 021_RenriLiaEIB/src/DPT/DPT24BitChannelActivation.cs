/*
 * Holds twenty-four on/off channel flags and converts them to and from a three-byte telegram. Each
 * BitN property reads its own bool field. Writing one goes through SetBitAndSend, which stores the
 * field and, when property setters are enabled, packs all twenty-four fields with GetSendData and
 * hands the bytes to OnDataSend. Incoming bytes take the other path: DataChanged unpacks them into
 * the same fields and forces a property change for every channel. Channel N+1 maps to BitN, and
 * the bits run from the most significant bit of the first byte to the least significant bit of the
 * third.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "030.1010 24 Bit Channel Activation", Icon = "DeviceBinaryValue.svg",
    Info = "Object for exchanging data with values of type DPT24BitChannelActivation.",
    Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT24BitChannelActivation : EIBDataPoint
{
    /// <summary>
    /// One field per channel. GetSendData packs these fields and DataChanged overwrites them, so
    /// they are the state that both directions share; ValueObject does not take part.
    /// </summary>
    private bool _bit0;
    private bool _bit1;
    private bool _bit10;
    private bool _bit11;
    private bool _bit12;
    private bool _bit13;
    private bool _bit14;
    private bool _bit15;
    private bool _bit16;
    private bool _bit17;
    private bool _bit18;
    private bool _bit19;
    private bool _bit2;
    private bool _bit20;
    private bool _bit21;
    private bool _bit22;
    private bool _bit23;
    private bool _bit3;
    private bool _bit4;
    private bool _bit5;
    private bool _bit6;
    private bool _bit7;
    private bool _bit8;
    private bool _bit9;

    /// <summary>
    /// Leaves every channel false; the three-byte buffer is created in OnCreate.
    /// </summary>
    public DPT24BitChannelActivation()
    {
    }

    /// <summary>
    /// The channel fields are not restored here and stay false until DataChanged runs.
    /// </summary>
    public DPT24BitChannelActivation(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Gives the node a zeroed three-byte value, one byte for each group of eight channels.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        ValueObject = new byte[3];
    }

    /// <summary>
    /// Bit0 is the top bit (mask 0x80) of the first byte, and each following property takes the
    /// next lower bit.
    /// </summary>
    [NodeValue(DisplayName = "Channel 1", Description = "Activation state of channel 1.")]
    public bool Bit0
    {
        get => _bit0;
        set => SetBitAndSend(ref _bit0, value);
    }

    [NodeValue(DisplayName = "Channel 2", Description = "Activation state of channel 2.")]
    public bool Bit1
    {
        get => _bit1;
        set => SetBitAndSend(ref _bit1, value);
    }

    [NodeValue(DisplayName = "Channel 3", Description = "Activation state of channel 3.")]
    public bool Bit2
    {
        get => _bit2;
        set => SetBitAndSend(ref _bit2, value);
    }

    [NodeValue(DisplayName = "Channel 4", Description = "Activation state of channel 4.")]
    public bool Bit3
    {
        get => _bit3;
        set => SetBitAndSend(ref _bit3, value);
    }

    [NodeValue(DisplayName = "Channel 5", Description = "Activation state of channel 5.")]
    public bool Bit4
    {
        get => _bit4;
        set => SetBitAndSend(ref _bit4, value);
    }

    [NodeValue(DisplayName = "Channel 6", Description = "Activation state of channel 6.")]
    public bool Bit5
    {
        get => _bit5;
        set => SetBitAndSend(ref _bit5, value);
    }

    [NodeValue(DisplayName = "Channel 7", Description = "Activation state of channel 7.")]
    public bool Bit6
    {
        get => _bit6;
        set => SetBitAndSend(ref _bit6, value);
    }

    /// <summary>
    /// Bit7 is the lowest bit (0x01) of the first byte.
    /// </summary>
    [NodeValue(DisplayName = "Channel 8", Description = "Activation state of channel 8.")]
    public bool Bit7
    {
        get => _bit7;
        set => SetBitAndSend(ref _bit7, value);
    }

    /// <summary>
    /// Bit8 starts the second byte at its top bit, 0x80, so channels 9 to 16 fill byte 1.
    /// </summary>
    [NodeValue(DisplayName = "Channel 9", Description = "Activation state of channel 9.")]
    public bool Bit8
    {
        get => _bit8;
        set => SetBitAndSend(ref _bit8, value);
    }

    [NodeValue(DisplayName = "Channel 10", Description = "Activation state of channel 10.")]
    public bool Bit9
    {
        get => _bit9;
        set => SetBitAndSend(ref _bit9, value);
    }

    [NodeValue(DisplayName = "Channel 11", Description = "Activation state of channel 11.")]
    public bool Bit10
    {
        get => _bit10;
        set => SetBitAndSend(ref _bit10, value);
    }

    [NodeValue(DisplayName = "Channel 12", Description = "Activation state of channel 12.")]
    public bool Bit11
    {
        get => _bit11;
        set => SetBitAndSend(ref _bit11, value);
    }

    [NodeValue(DisplayName = "Channel 13", Description = "Activation state of channel 13.")]
    public bool Bit12
    {
        get => _bit12;
        set => SetBitAndSend(ref _bit12, value);
    }

    [NodeValue(DisplayName = "Channel 14", Description = "Activation state of channel 14.")]
    public bool Bit13
    {
        get => _bit13;
        set => SetBitAndSend(ref _bit13, value);
    }

    [NodeValue(DisplayName = "Channel 15", Description = "Activation state of channel 15.")]
    public bool Bit14
    {
        get => _bit14;
        set => SetBitAndSend(ref _bit14, value);
    }

    [NodeValue(DisplayName = "Channel 16", Description = "Activation state of channel 16.")]
    public bool Bit15
    {
        get => _bit15;
        set => SetBitAndSend(ref _bit15, value);
    }

    /// <summary>
    /// Bit16 starts the third byte at 0x80, so channels 17 to 24 fill byte 2.
    /// </summary>
    [NodeValue(DisplayName = "Channel 17", Description = "Activation state of channel 17.")]
    public bool Bit16
    {
        get => _bit16;
        set => SetBitAndSend(ref _bit16, value);
    }

    [NodeValue(DisplayName = "Channel 18", Description = "Activation state of channel 18.")]
    public bool Bit17
    {
        get => _bit17;
        set => SetBitAndSend(ref _bit17, value);
    }

    [NodeValue(DisplayName = "Channel 19", Description = "Activation state of channel 19.")]
    public bool Bit18
    {
        get => _bit18;
        set => SetBitAndSend(ref _bit18, value);
    }

    [NodeValue(DisplayName = "Channel 20", Description = "Activation state of channel 20.")]
    public bool Bit19
    {
        get => _bit19;
        set => SetBitAndSend(ref _bit19, value);
    }

    [NodeValue(DisplayName = "Channel 21", Description = "Activation state of channel 21.")]
    public bool Bit20
    {
        get => _bit20;
        set => SetBitAndSend(ref _bit20, value);
    }

    [NodeValue(DisplayName = "Channel 22", Description = "Activation state of channel 22.")]
    public bool Bit21
    {
        get => _bit21;
        set => SetBitAndSend(ref _bit21, value);
    }

    [NodeValue(DisplayName = "Channel 23", Description = "Activation state of channel 23.")]
    public bool Bit22
    {
        get => _bit22;
        set => SetBitAndSend(ref _bit22, value);
    }

    /// <summary>
    /// Bit23 is the last bit, 0x01 of the third byte.
    /// </summary>
    [NodeValue(DisplayName = "Channel 24", Description = "Activation state of channel 24.")]
    public bool Bit23
    {
        get => _bit23;
        set => SetBitAndSend(ref _bit23, value);
    }

    /// <summary>
    /// Refreshes every channel from a received telegram.
    /// </summary>
    public override void DataChanged(object newValue)
    {
        // Anything that is not a byte array of at least three bytes is ignored and leaves every
        // channel unchanged. Bytes past the third are not read.
        if (newValue is not byte[] data || data.Length < 3)
        {
            return;
        }

        // Example: data 0x80, 0x00, 0x01 sets Bit0 and Bit23 true and every other channel false.
        _bit0 = (data[0] & 0x80) != 0;
        _bit1 = (data[0] & 0x40) != 0;
        _bit2 = (data[0] & 0x20) != 0;
        _bit3 = (data[0] & 0x10) != 0;
        _bit4 = (data[0] & 0x08) != 0;
        _bit5 = (data[0] & 0x04) != 0;
        _bit6 = (data[0] & 0x02) != 0;
        _bit7 = (data[0] & 0x01) != 0;

        _bit8 = (data[1] & 0x80) != 0;
        _bit9 = (data[1] & 0x40) != 0;
        _bit10 = (data[1] & 0x20) != 0;
        _bit11 = (data[1] & 0x10) != 0;
        _bit12 = (data[1] & 0x08) != 0;
        _bit13 = (data[1] & 0x04) != 0;
        _bit14 = (data[1] & 0x02) != 0;
        _bit15 = (data[1] & 0x01) != 0;

        _bit16 = (data[2] & 0x80) != 0;
        _bit17 = (data[2] & 0x40) != 0;
        _bit18 = (data[2] & 0x20) != 0;
        _bit19 = (data[2] & 0x10) != 0;
        _bit20 = (data[2] & 0x08) != 0;
        _bit21 = (data[2] & 0x04) != 0;
        _bit22 = (data[2] & 0x02) != 0;
        _bit23 = (data[2] & 0x01) != 0;

        // The fields were written directly, bypassing the setters, so nothing is sent back. These
        // calls are then the only notification, and they are raised for all 24 channels even when
        // a channel did not change.
        Host.ForcePropertyChange(nameof(Bit0));
        Host.ForcePropertyChange(nameof(Bit1));
        Host.ForcePropertyChange(nameof(Bit2));
        Host.ForcePropertyChange(nameof(Bit3));
        Host.ForcePropertyChange(nameof(Bit4));
        Host.ForcePropertyChange(nameof(Bit5));
        Host.ForcePropertyChange(nameof(Bit6));
        Host.ForcePropertyChange(nameof(Bit7));
        Host.ForcePropertyChange(nameof(Bit8));
        Host.ForcePropertyChange(nameof(Bit9));
        Host.ForcePropertyChange(nameof(Bit10));
        Host.ForcePropertyChange(nameof(Bit11));
        Host.ForcePropertyChange(nameof(Bit12));
        Host.ForcePropertyChange(nameof(Bit13));
        Host.ForcePropertyChange(nameof(Bit14));
        Host.ForcePropertyChange(nameof(Bit15));
        Host.ForcePropertyChange(nameof(Bit16));
        Host.ForcePropertyChange(nameof(Bit17));
        Host.ForcePropertyChange(nameof(Bit18));
        Host.ForcePropertyChange(nameof(Bit19));
        Host.ForcePropertyChange(nameof(Bit20));
        Host.ForcePropertyChange(nameof(Bit21));
        Host.ForcePropertyChange(nameof(Bit22));
        Host.ForcePropertyChange(nameof(Bit23));
    }

    /// <summary>
    /// Passes the raw bytes through unchanged so that DataChanged receives the byte array it
    /// unpacks.
    /// </summary>
    public override object GetReceivedValue(byte[] data)
    {
        return data;
    }

    /// <summary>
    /// Builds the telegram only from the 24 channel fields; the value argument is not read.
    /// Example: only Bit1 and Bit15 true gives 0x40, 0x01, 0x00.
    /// </summary>
    public override byte[] GetSendData(object value)
    {
        // The array starts at zero, so a false channel stays a cleared bit and only true channels
        // are ORed in.
        var data = new byte[3];
        if (_bit0) data[0] |= 0x80;
        if (_bit1) data[0] |= 0x40;
        if (_bit2) data[0] |= 0x20;
        if (_bit3) data[0] |= 0x10;
        if (_bit4) data[0] |= 0x08;
        if (_bit5) data[0] |= 0x04;
        if (_bit6) data[0] |= 0x02;
        if (_bit7) data[0] |= 0x01;
        if (_bit8) data[1] |= 0x80;
        if (_bit9) data[1] |= 0x40;
        if (_bit10) data[1] |= 0x20;
        if (_bit11) data[1] |= 0x10;
        if (_bit12) data[1] |= 0x08;
        if (_bit13) data[1] |= 0x04;
        if (_bit14) data[1] |= 0x02;
        if (_bit15) data[1] |= 0x01;
        if (_bit16) data[2] |= 0x80;
        if (_bit17) data[2] |= 0x40;
        if (_bit18) data[2] |= 0x20;
        if (_bit19) data[2] |= 0x10;
        if (_bit20) data[2] |= 0x08;
        if (_bit21) data[2] |= 0x04;
        if (_bit22) data[2] |= 0x02;
        if (_bit23) data[2] |= 0x01;
        return data;
    }

    /// <summary>
    /// Shared setter body for all 24 channel properties. The field is passed by reference so that
    /// one method can update whichever channel called it.
    /// </summary>
    private void SetBitAndSend(ref bool field, bool value)
    {
        // With setter actions disabled the change stays local: the field is updated and nothing is
        // sent.
        if (!PropertiesSetterActionEnabled)
        {
            field = value;
            return;
        }

        // The field must be stored before GetSendData runs, because that method reads the fields
        // and not its argument. The new bit is therefore already in the outgoing bytes.
        field = value;
        OnDataSend(GetSendData(ValueObject));
    }

    /// <summary>
    /// This data point has no sub types, so any type number is ignored.
    /// </summary>
    public override void SetValueType(int typeNumber)
    {
        // Nothing
    }
}
