/*
 * Decodes a received two-byte battery status into three flags and a charge level. GetReceivedValue
 * passes the bytes through. DataChanged splits them and assigns each part through its property
 * setter, which raises the change notification, then hands the raw bytes to the base DataChanged.
 * The properties are marked read-only for the node UI.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "246.600 Battery Information", Icon = "DeviceBattery.svg",
    Info = "DPT for battery info.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT2OctetBatteryInfo : EIBDataPoint
{
    private bool batteryFailure;

    private bool batteryDurationFailure;

    private bool batteryFullyCharged;

    private int batteryChargeLevel;

    public DPT2OctetBatteryInfo()
    {
    }

    public DPT2OctetBatteryInfo(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    [NodeValue(DisplayName = "Battery Failure", ReadOnly = true)]
    public bool BatteryFailure
    {
        get => batteryFailure;
        set
        {
            batteryFailure = value;
            OnPropertyChanged(nameof(BatteryFailure));
        }
    }

    [NodeValue(DisplayName = "Battery Duration Failure", ReadOnly = true)]
    public bool BatteryDurationFailure
    {
        get => batteryDurationFailure;
        set
        {
            batteryDurationFailure = value;
            OnPropertyChanged(nameof(BatteryDurationFailure));
        }
    }

    [NodeValue(DisplayName = "Battery Fully Charged", ReadOnly = true)]
    public bool BatteryFullyCharged
    {
        get => batteryFullyCharged;
        set
        {
            batteryFullyCharged = value;
            OnPropertyChanged(nameof(BatteryFullyCharged));
        }
    }

    [NodeValue(DisplayName = "Battery Charge Level", Description = "Indicates the recent charge level",
        ReadOnly = true)]
    public int BatteryChargeLevel
    {
        get => batteryChargeLevel;
        set
        {
            batteryChargeLevel = value;
            OnPropertyChanged(nameof(BatteryChargeLevel));
        }
    }

    public override object GetReceivedValue(byte[] data)
    {
        return data;
    }

    /// <summary>
    /// Expects a byte array of at least two bytes; anything else makes the cast or the indexing
    /// throw.
    /// </summary>
    public override void DataChanged(object newValue)
    {
        var rawValue = (byte[])newValue;
        // Byte 0 holds the flags: bit 0 is failure, bit 1 duration failure and bit 2 fully
        // charged. The higher bits are not read.
        BatteryFailure = (rawValue[0] & 0x01) == 0x01;
        BatteryDurationFailure = ((rawValue[0] & 0x02) >> 1) == 0x01;
        BatteryFullyCharged = ((rawValue[0] & 0x04) >> 2) == 0x01;
        // Byte 1 is taken whole as the level, from 0 to 255. Example: 0x05, 0x64 gives failure and
        // fully charged true, duration failure false and level 100.
        BatteryChargeLevel = rawValue[1];
        // The base class gets the same raw array once the properties hold the decoded values.
        base.DataChanged(newValue);
    }

    /// <summary>
    /// No sub types; the type number is ignored.
    /// </summary>
    public override void SetValueType(int typeNumber)
    {
    }
}
