/*
 * Exposes a run of Modbus registers as an ASCII string. NumberOfRegisters fixes the data length at
 * two characters per register. GetValueInCharArray pads or truncates the string to that length,
 * and this array is both WriteValue and what the Value setter sends. The format is always ASCII,
 * both in the Format override and in DataReceived, which decodes the packet, converts it to string
 * and notifies on change. Unlike the numeric points, this class has no ConvertSettings step.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Modbus.Common;

namespace RenriLia.Modbus.DPT;

/// <summary>
/// Object that represents 'string' data point type. 
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "ASCII",
    Icon = "DeviceString.svg",
    Info = "Object for converting data to ASCII.",
    Description = "This object converts data from 'InputRegisters' or 'HoldingRegisters' Modbus table to ASCII.",
    Parents = "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus; RenriLia.Modbus.ModbusSlave, RenriLia.Modbus")]
public class DPTString : ModbusDataPoint
{
    /// <summary>
    /// Backing store for Value and ValueObject. WriteValue is built from it with padding or
    /// truncation.
    /// </summary>
    private string mValue;

    public DPTString()
    {
    }

    public DPTString(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary><see cref="BOSBase.OnCreate"/></summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        // New nodes use holding registers, one register (two characters) and an empty string, so a
        // char array can be built before any value is set.
        ModbusTable = UStringTableEnum.HoldingRegisters;
        StatusTable = UStringTableEnum.HoldingRegisters;
        NumberOfRegisters = 1;
        mValue = string.Empty;
    }

    /// <summary>
    /// Modbus table setting.
    /// </summary>
    [NodeSetting(DisplayName = "Modbus Table",
         Category = "Data",
         Description = "Modbus data table.")]
    public UStringTableEnum ModbusTable
    {
        get;
        set
        {
            field = value;
            OnPropertyChanged("TableType");
            OnPropertyChanged("ReadTableType");
            OnPropertyChanged(nameof(ModbusTable));
        }
    }

    /// <summary>
    /// Number of registers setting.
    /// </summary>
    [NodeSetting(DisplayName = "Number Of Registers",
        Category = "Data")]
    public int NumberOfRegisters
    {
        get;
        set
        {
            field = value;
            // WriteValue's length comes from this count, so changing it changes the outgoing
            // array.
            OnPropertyChanged("WriteValue");
            OnPropertyChanged(nameof(NumberOfRegisters));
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
    public UStringTableEnum StatusTable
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
    public string Value
    {
        get => mValue;
        set
        {
            mValue = value;
            OnPropertyChanged("ValueObject");
            OnPropertyChanged("WriteValue");
            OnPropertyChanged(nameof(Value));

            // With setter actions disabled, the string is stored and announced but not written.
            if (!PropertiesSetterActionEnabled)
                return;

            // Sends the fixed-length array rather than the string itself.
            WriteData(GetValueInCharArray());
        }
    }

    /// <summary>Value object.</summary>
    public override object ValueObject => mValue;
    /// <summary>Modbus write value.</summary>
    public override object WriteValue => GetValueInCharArray();

    /// <summary>Modbus table property.</summary>
    public override ModbusTableEnum TableType => (ModbusTableEnum)ModbusTable;

    /// <summary>Modbus read table type.</summary>
    public override ModbusTableEnum ReadTableType =>
        UseStatusAddress ? (ModbusTableEnum)StatusTable : (ModbusTableEnum)ModbusTable;

    /// <summary>Modbus data format.</summary>
    public override ModbusDataFormatEnum Format => ModbusDataFormatEnum.ASCII;

    /// <summary>
    /// On init restore data point's saved value.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        // Restores the saved string, with the current value as the fallback.
        mValue = (string)Host.GetSavedValue("Value", mValue);
    }

    internal override void DataSent(object valueObject)
    {
        // Stores the string and announces it without calling the setter, so no further write is
        // made here.
        mValue = (string) valueObject;
        Host.ForcePropertyChange("Value");
    }

    internal override void DataReceived(object packet)
    {
        // The format is fixed at ASCII, because this type has no data format setting.
        var value = DataToObject(ReadTableType, ModbusDataFormatEnum.ASCII, packet);

        if (value == null)
            return;

        var newValue = Convert.ToString(value);    

        // Compares the string contents, so an identical decoded string raises no notification.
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
        // The import leaves NumberOfRegisters unchanged. Only the table and status settings are
        // applied.
        ModbusTable = (UStringTableEnum) obj.ModbusTable;
        UseStatusAddress = obj.StatusAddress.HasValue;
        StatusAddress = obj.StatusAddress.HasValue ? (ushort) obj.StatusAddress.Value : StatusAddress;
        StatusTable = obj.StatusTable.HasValue ? (UStringTableEnum) obj.StatusTable.Value : StatusTable;
    }

    /// <summary>
    /// Builds an array of exactly NumberOfRegisters × 2 characters. A longer string is cut off and
    /// a shorter one is padded with '\0'. For example, with 2 registers, "Hello" gives H,e,l,l and
    /// "Hi" gives H,i,\0,\0.
    /// </summary>
    private char[] GetValueInCharArray()
    {
        var chars = new char[NumberOfRegisters * 2];
        mValue.ToCharArray().Take(NumberOfRegisters * 2).ToArray().CopyTo(chars, 0);
        return chars;
    }

}
