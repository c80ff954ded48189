/*
 * Exposes a Modbus register value as a scaled double. The table, format, scale factor and status
 * table settings each raise change notifications for the computed overrides (TableType,
 * ReadTableType, Format, WriteValue) so the base ModbusDataPoint sees current values. Writes go
 * through the Value setter, which sends mValue divided by ScaleFactor. Reads arrive in
 * DataReceived, which multiplies the decoded number by ScaleFactor. DataSent and DataReceived
 * update mValue directly and announce the change through Host, bypassing the Value setter, which
 * is the only place in this class that calls WriteData.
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
/// Object that represents 'double' data point type. 
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Double",
    Icon = "DeviceDouble.svg",
    Info = "Object for converting data to double type.",
    Description = "This object converts data from 'InputRegisters' or 'HoldingRegisters' Modbus table to double data type.",
    Parents = "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus; RenriLia.Modbus.ModbusSlave, RenriLia.Modbus")]
public class DPTDouble : ModbusDataPoint, BOSImport
{
    /// <summary>
    /// Engineering value, i.e. the raw register value times ScaleFactor. Value, ValueObject and
    /// WriteValue all read this field.
    /// </summary>
    private double mValue;

    public DPTDouble()
    {
    }

    public DPTDouble(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary><see cref="BOSBase.OnCreate"/></summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        // Defaults for a new node: holding registers for both data and status, IEEE 32-bit format,
        // and a scale factor of 1 so raw values pass through unchanged.
        ModbusTable = DoubleTableEnum.HoldingRegisters;
        StatusTable = DoubleTableEnum.HoldingRegisters;
        DataFormat = DoubleDataFormatEnum.IEEE32Bit;
        ScaleFactor = 1;
    }

    /// <summary>
    /// Modbus table setting.
    /// </summary>
    [NodeSetting(DisplayName = "Modbus Table",
        Category = "Data",
        Description = "Modbus data table.")]
    public DoubleTableEnum ModbusTable
    {
        get;
        set
        {
            field = value;
            // TableType and ReadTableType are computed from ModbusTable, so their notifications
            // are raised by name here.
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
    public DoubleDataFormatEnum DataFormat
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
    /// Scale factor setting.
    /// </summary>
    [NodeSetting(DisplayName = "Scale Factor",
        Category = "Scaling",
        Description = "Factor for data conversion.")]
    public double ScaleFactor
    {
        get;
        set
        {
            field = value;
            // WriteValue divides by ScaleFactor, so the outgoing value changes with the factor
            // even though mValue does not.
            OnPropertyChanged("WriteValue");
            OnPropertyChanged(nameof(ScaleFactor));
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
    public DoubleTableEnum StatusTable
    {
        get;
        set
        {
            field = value;
            OnPropertyChanged("ReadTableType");
            OnPropertyChanged(nameof(StatusTable));
        }
    }

    /// <summary>
    /// Data value property.
    /// </summary>
    [NodeValue(DisplayName = "Value",
        Description = "Current object's value.")]
    public double Value
    {
        get => mValue;
        set
        {
            mValue = value;
            OnPropertyChanged("ValueObject");
            OnPropertyChanged("WriteValue");
            OnPropertyChanged(nameof(Value));

            // With setter actions disabled, the new value is only stored and announced, not sent
            // to the device.
            if (!PropertiesSetterActionEnabled)
                return;

            // Scaling is undone before sending. For example, with ScaleFactor 0.1 and Value 23.5,
            // the value written is 235.
            WriteData(mValue / ScaleFactor);
        }
    }

    /// <summary>Value object.</summary>
    public override object ValueObject => mValue;
    /// <summary>Modbus write value.</summary>
    public override object WriteValue => mValue / ScaleFactor;

    /// <summary>Modbus table property.</summary>
    public override ModbusTableEnum TableType => (ModbusTableEnum)ModbusTable;

    /// <summary>Modbus read table property.</summary>
    public override ModbusTableEnum ReadTableType =>
        UseStatusAddress ? (ModbusTableEnum)StatusTable : (ModbusTableEnum)ModbusTable;

    /// <summary>Modbus data format property.</summary>
    public override ModbusDataFormatEnum Format => (ModbusDataFormatEnum)DataFormat;

    /// <summary>
    /// On init restore data point's saved value.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        // Restores the persisted value, using the current mValue as the fallback. The cast only
        // succeeds if the stored object is a boxed double.
        mValue = (double)Host.GetSavedValue("Value", mValue);
    }

    internal override void DataSent(object valueObject)
    {
        // Stores the given value as-is and announces it without going through the setter, so no
        // further WriteData call is made here.
        mValue = (double) valueObject;
        Host.ForcePropertyChange("Value");
    }

    internal override void DataReceived(object packet)
    {
        // Decodes using ReadTableType, which is StatusTable when UseStatusAddress is set and
        // ModbusTable otherwise. A null result leaves the current value untouched.
        var value = DataToObject(ReadTableType, (ModbusDataFormatEnum)DataFormat, packet);

        if (value == null)
            return;

        // For example, a raw value of 235 with ScaleFactor 0.1 becomes 23.5.
        var newValue = Convert.ToDouble(value) * ScaleFactor;
        // double.Epsilon is the smallest positive double, so any real difference counts as a
        // change. An identical value raises no notification.
        if (Math.Abs(mValue - newValue) > double.Epsilon)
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
        // The table is cast straight across. The format is matched by enum name, so Undefined, or
        // a name DoubleDataFormatEnum does not define, falls back to IEEE32Bit.
        ModbusTable = (DoubleTableEnum) obj.ModbusTable;
        if (obj.DataFormat != ModbusDataFormatEnum.Undefined && Enum.TryParse(typeof(DoubleDataFormatEnum), obj.DataFormat.ToString(), out var dataResult))
            DataFormat = (DoubleDataFormatEnum) dataResult;
        else
            DataFormat = DoubleDataFormatEnum.IEEE32Bit;
        ScaleFactor = obj.ScaleFactor;
        // An imported status address switches the status channel on. Without one, UseStatusAddress
        // is cleared and the existing StatusAddress and StatusTable are kept.
        UseStatusAddress = obj.StatusAddress.HasValue;
        StatusAddress = obj.StatusAddress.HasValue ? (ushort) obj.StatusAddress.Value : StatusAddress;
        StatusTable = obj.StatusTable.HasValue ? (DoubleTableEnum) obj.StatusTable.Value : StatusTable;
    }

    /// <summary>Converts the input settings to new format.</summary>
    /// <param name="input">Settings.</param>
    /// <returns>
    /// Converted settings.
    /// </returns>
    public List<NodeSettingData>ConvertSettings(List<NodeSettingData>input)
    {
        // When a saved settings list has no StatusTable entry, ModbusTable's value is copied into
        // a new entry so status reads start on the same table. The list is modified in place
        // before the base conversion runs. If neither entry exists, nothing is added.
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
