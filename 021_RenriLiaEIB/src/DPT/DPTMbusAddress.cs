/*
 * Holds an eight-byte M-Bus address split into manufacturer ID, identification number, version and
 * medium fields. DataChanged decodes incoming bytes into the fields. Each property setter writes
 * its field and, when setter actions are enabled, sends a frame that GetSendData rebuilds from all
 * four fields in the same big-endian layout.
 */
using System;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "230.1000 Mbus Address", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPTMbusAddress.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPTMbusAddress : EIBDataPoint
{
    private const int _dataLength = 8;

    private ushort _manufactId;
    private uint _identNumber;
    private byte _version;
    private MBusMedium _medium;

    public DPTMbusAddress() { }

    public DPTMbusAddress(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

    protected override void OnCreate()
    {
        base.OnCreate();
        // Starts with an all-zero eight-byte buffer so ValueObject already has the frame length
        // before any telegram arrives.
        ValueObject = new byte[_dataLength];
    }

    [NodeValue(DisplayName = "Manufacturer ID", Description = "Manufacturer identification.")]
    public int ManufactID
    {
        get => _manufactId;
        // The cast keeps only the low 16 bits, so 70000 is stored as 4464.
        set => SetFieldAndSend(ref _manufactId, (ushort)value);
    }

    [NodeValue(DisplayName = "Identification Number", Description = "Identification number.")]
    public long IdentNumber
    {
        get => _identNumber;
        set => SetFieldAndSend(ref _identNumber, (uint)value);
    }

    [NodeValue(DisplayName = "Version", Description = "Device version.")]
    public int DeviceVersion
    {
        get => _version;
        set => SetFieldAndSend(ref _version, (byte)value);
    }

    [NodeValue(DisplayName = "Medium", Description = "Measured medium (EN 13757-3).")]
    public MBusMedium Medium
    {
        get => _medium;
        set => SetFieldAndSend(ref _medium, value);
    }

    public override object GetReceivedValue(byte[] data) => data;

    public override void DataChanged(object newValue)
    {
        // Input that is not a byte array of at least eight bytes is ignored, leaving the fields
        // unchanged; bytes past the eighth are not read.
        if (newValue is not byte[] bytes || bytes.Length < _dataLength)
            return;

        // Bytes are big-endian: 0x12, 0x34 give 0x1234 (4660).
        _manufactId = (ushort)((bytes[0] << 8) | bytes[1]);
        // Bytes 2 to 5 form a big-endian 32-bit value, e.g. 00 01 02 03 gives 0x00010203 (66051).
        _identNumber = (uint)((bytes[2] << 24) | (bytes[3] << 16) | (bytes[4] << 8) | bytes[5]);
        _version = bytes[6];
        _medium = IsValidMedium(bytes[7]) ? (MBusMedium)bytes[7] : MBusMedium.Reserved;

        ValueObject = bytes;

        // The fields were written directly rather than through the setters, so nothing was sent
        // and listeners must be told here.
        Host.ForcePropertyChange(nameof(ManufactID));
        Host.ForcePropertyChange(nameof(IdentNumber));
        Host.ForcePropertyChange(nameof(DeviceVersion));
        Host.ForcePropertyChange(nameof(Medium));
    }

    public override byte[] GetSendData(object value)
    {
        var mf = (ushort)Math.Clamp((int)_manufactId, 0, 65535);
        var ident = Math.Clamp(_identNumber, 0, uint.MaxValue);
        var ver = (byte)Math.Clamp((int)_version, 0, 255);

        return new[]
        {
            (byte)(mf >> 8), (byte)(mf & 0xFF),
            (byte)((ident >> 24) & 0xFF), (byte)((ident >> 16) & 0xFF),
            (byte)((ident >> 8) & 0xFF), (byte)(ident & 0xFF),
            ver,
            (byte)_medium
        };
    }

    private static bool IsValidMedium(byte b) => Enum.IsDefined(typeof(MBusMedium), (int)b);

    /// <summary>
    /// Stores the value in both cases; only with setter actions enabled does it also hand a freshly
    /// built frame to OnDataSend.
    /// </summary>
    private void SetFieldAndSend<T>(ref T field, T value)
    {
        if (!PropertiesSetterActionEnabled)
        {
            field = value;
            return;
        }

        field = value;
        OnDataSend(GetSendData(ValueObject), false);
    }

    public override void SetValueType(int typeNumber) { }
}
