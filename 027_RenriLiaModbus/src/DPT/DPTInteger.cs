/*
 * Exposes a Modbus register value as an unscaled int. Its settings raise notifications for the
 * computed TableType, ReadTableType and Format overrides used by the base ModbusDataPoint. Setting
 * Value writes the integer directly when setter actions are enabled. Incoming packets are decoded
 * in DataReceived from the status or data table and converted to int. DataSent and DataReceived
 * store the value and notify through Host without re-entering the Value setter. ConvertSettings
 * fills a missing StatusTable from ModbusTable before the base conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Modbus.Common;
using BOSImport = BOSCommon.Obsolete.IConvertSettings;
using static BOSCommon.XNa.NetFrameworkCompatibility;

namespace RenriLia.Modbus.DPT;

/// <summary>
/// Object that represents data point of type 'Integer'. 
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Integer",
    Icon = "DeviceInteger.svg",
    Info = "Object for converting data to integer type.",
    Description = "This object converts data from 'InputRegisters' or 'HoldingRegisters' Modbus table to integer data type.",
    Parents = "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus; RenriLia.Modbus.ModbusSlave, RenriLia.Modbus;")]
public class DPTInteger : ModbusDataPoint, BOSImport
{
    /// <summary>
    /// Backing store for Value, ValueObject and WriteValue. No scaling applies, so it always
    /// matches the register value.
    /// </summary>
    private int mValue;

    public DPTInteger()
    {
    }

    public DPTInteger(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary><see cref="BOSBase.OnCreate"/></summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        // New nodes read and write holding registers and decode them as signed 16-bit values.
        ModbusTable = IntegerTableEnum.HoldingRegisters;
        StatusTable = IntegerTableEnum.HoldingRegisters;
        DataFormat = IntegerDataFormatEnum.Signed16Bit;
    }

    /// <summary>
    /// Modbus table setting.
    /// </summary>
    [NodeSetting(DisplayName = "Modbus Table",
         Category = "Data",
         Description = "Modbus data table.")]
    public IntegerTableEnum ModbusTable
    {
        get;
        set
        {
            field = value;
            // TableType and ReadTableType are computed from this setting, so they are notified by
            // name.
            OnPropertyChanged("TableType");
            OnPropertyChanged("ReadTableType");
            OnPropertyChanged(nameof(ModbusTable));
        }
    }

    /// <summary>
    /// Data format setting.
    /// </summary>
    [NodeSetting(DisplayName = "Data Format",
        Category = "Data",
        Description = "Modbus data format.")]
    public IntegerDataFormatEnum DataFormat
    {
        get;
        set
        {
            field = value;
            OnPropertyChanged("Format");
            OnPropertyChanged(nameof(DataFormat));
        }
    }

    /// <summary>
    /// Status table Modbus setting.
    /// </summary>
    [NodeSetting(DisplayName = "Status Table",
        Category = "Status",
        Description = "Modbus status data table.",
        FilterPropertyName = "UseStatusAddress", 
        FilterPropertyValue = true)]
    public IntegerTableEnum StatusTable
    {
        get;
        set
        {
            field = value;
            // ReadTableType uses StatusTable only while UseStatusAddress is set, but its
            // notification is raised either way.
            OnPropertyChanged("ReadTableType");
            OnPropertyChanged(nameof(StatusTable));
        }
    }

    /// <summary>
    /// Data value property.
    /// </summary>
    [NodeValue(DisplayName = "Value",
        Description = "Current object's value.")]
    public int Value
    {
        get => mValue;
        set
        {
            mValue = value;
            OnPropertyChanged("ValueObject");
            OnPropertyChanged("WriteValue");
            OnPropertyChanged(nameof(Value));

            // While setter actions are disabled, assigning Value only updates and announces it.
            if (!PropertiesSetterActionEnabled)
                return;

            // The int is written unchanged, because this type has no scale factor.
            WriteData(mValue);
        }
    }

    /// <summary>Value object.</summary>
    public override object ValueObject => mValue;
    /// <summary>Modbus write value.</summary>
    public override object WriteValue => mValue;

    /// <summary>Data point table type.</summary>
    public override ModbusTableEnum TableType => (ModbusTableEnum) ModbusTable;

    /// <summary>Data point read table type.</summary>
    public override ModbusTableEnum ReadTableType =>
        UseStatusAddress ? (ModbusTableEnum)StatusTable : (ModbusTableEnum)ModbusTable;

    /// <summary>Modbus data format property.</summary>
    public override ModbusDataFormatEnum Format => (ModbusDataFormatEnum) DataFormat;

    /// <summary>
    /// On init restore data point's saved value.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        // Restores the persisted value, falling back to the current one. The cast requires a boxed
        // int.
        mValue = (int)Host.GetSavedValue("Value", mValue);
    }

    internal override void DataSent(object valueObject)
    {
        // Assigns and announces without calling the Value setter, so no further write is issued
        // from here.
        mValue = (int) valueObject;
        Host.ForcePropertyChange("Value");
    }

    internal override void DataReceived(object packet)
    {
        // DataFormat is cast to the shared Modbus format enum. A null result from decoding keeps
        // the last value.
        var value = DataToObject(ReadTableType, (ModbusDataFormatEnum) DataFormat, packet);

        if (value == null) 
            return;

        // Convert.ToInt32 rounds fractional inputs to the nearest integer (ties to even, so 2.5
        // becomes 2) and throws OverflowException outside the int range.
        var newValue = Convert.ToInt32(value);

        // Notifies only on an actual change, so repeated polls of the same value stay silent.
        if (mValue != newValue)
        {
            mValue = newValue;
            Host.ForcePropertyChange("Value");
        }
    }

    /// <summary>
    /// Applies import data.
    /// </summary>
    /// <param name="obj">Import object with data.</param>
    public override void ApplyImportSettings(ImportObject obj)
    {
        ModbusTable = (IntegerTableEnum) obj.ModbusTable;
        // The format is matched by name. Undefined, or a name IntegerDataFormatEnum lacks, falls
        // back to Signed16Bit.
        if (obj.DataFormat != ModbusDataFormatEnum.Undefined && Enum.TryParse(typeof(IntegerDataFormatEnum), obj.DataFormat.ToString(), out var dataResult))
            DataFormat = (IntegerDataFormatEnum) dataResult;
        else
            DataFormat = IntegerDataFormatEnum.Signed16Bit;
        // Without an imported status address the status channel is switched off, and the previous
        // status address and table are left in place.
        UseStatusAddress = obj.StatusAddress.HasValue;
        StatusAddress = obj.StatusAddress.HasValue ? (ushort) obj.StatusAddress.Value : StatusAddress;
        StatusTable = obj.StatusTable.HasValue ? (IntegerTableEnum) obj.StatusTable.Value : StatusTable;
    }

    /// <summary>Converts the input settings to new format.</summary>
    /// <param name="input">Settings.</param>
    /// <returns>
    /// Converted settings.
    /// </returns>
    public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
    {
        // Older settings lists lacking StatusTable get one copied from ModbusTable, added to the
        // same list, so status reads default to the data table.
        if (input.FirstOrDefault(x => x.Name == "StatusTable") == null)
        {
            var table = input.FirstOrDefault(x => x.Name == "ModbusTable");
            if (table != null)
            {
                input.Add(new NodeSettingData("StatusTable", table.Value));
            }
        }

        return ConvertSettingsBase(input);
    }
}
