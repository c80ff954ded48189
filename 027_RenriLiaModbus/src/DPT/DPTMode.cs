/*
 * Exposes a Modbus register as a BOSEnum mode value, reachable either as the whole object (Value)
 * or as its integer Mode (Number). Both setters funnel into ValueChanged, which, when setter
 * actions are enabled, announces both properties and writes the integer Mode. Reads decode the
 * packet, convert it to int and update only Mode on the held BOSEnum. Table and format settings
 * raise notifications for the computed overrides used by the base ModbusDataPoint, and
 * ConvertSettings copies ModbusTable into a missing StatusTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Modbus.Common;
using BOSImport = BOSCommon.Obsolete.IConvertSettings;
using static BOSCommon.XNa.NetFrameworkCompatibility;

namespace RenriLia.Modbus.DPT;

/// <summary>
/// Data point object that represents data type 'Mode'. 
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Mode",
    Icon = "DeviceMode.svg",
    Info = "Object for converting data to mode.",
    Description = "This object converts data from 'InputRegisters' or 'HoldingRegisters' Modbus table to mode.",
    Parents = "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus; RenriLia.Modbus.ModbusSlave, RenriLia.Modbus;")]
public class DPTMode : ModbusDataPoint, BOSImport
{

    /// <summary>
    /// BOSCommon 'Mode' value type.
    /// </summary>
    private BOSEnum mValue;

    public DPTMode()
    {
    }

    public DPTMode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary><see cref="BOSBase.OnCreate"/></summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        // mValue must exist before Number reads or assigns Mode. OnInit later replaces it with the
        // saved value when one exists.
        mValue = new BOSEnum();

        // Defaults: holding registers for both data and status, decoded as signed 16-bit.
        ModbusTable = ModeTableEnum.HoldingRegisters;
        StatusTable = ModeTableEnum.HoldingRegisters;
        DataFormat = ModeDataFormatEnum.Signed16Bit;
    }

    /// <summary>
    /// Modbus table setting.
    /// </summary>
    [NodeSetting(DisplayName = "Modbus Table",
         Category = "Data",
         Description = "Modbus data table.")]
    public ModeTableEnum ModbusTable
    {
        get;
        set
        {
            field = value;
            // TableType and ReadTableType derive from this setting and are notified by name.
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
    public ModeDataFormatEnum DataFormat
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
    public ModeTableEnum StatusTable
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
    /// Data number value property.
    /// </summary>
    [NodeValue(DisplayName = "Number", 
        Description = "Current object's value.")]
    public int Number
    {
        // Number is a view onto mValue.Mode rather than a separate field.
        get => mValue.Mode;
        set
        {
            // Changes Mode on the held mValue, then shares the write path with Value through
            // ValueChanged.
            mValue.Mode = value;
            ValueChanged();
            OnPropertyChanged(nameof(Number));
        }
    }
    
    /// <summary>
    /// Data value property.
    /// </summary>
    [NodeValue(DisplayName = "Value", 
        Description = "Current object's value.")]
    public BOSEnum Value
    {
        get => mValue;
        set
        {
            mValue = value;
            // Number derives from the new object's Mode, so it is announced alongside Value.
            OnPropertyChanged("Number");
            OnPropertyChanged("ValueObject");
            OnPropertyChanged("WriteValue");
            OnPropertyChanged(nameof(Value));

            // Writing happens only inside ValueChanged, which is gated by
            // PropertiesSetterActionEnabled.
            ValueChanged();
        }
    }

    /// <summary>Value object.</summary>
    public override object ValueObject => mValue;
    /// <summary>Modbus write value.</summary>
    public override object WriteValue => mValue.Mode;

    /// <summary>Modbus table property.</summary>
    public override ModbusTableEnum TableType => (ModbusTableEnum) ModbusTable;

    /// <summary>Read table type.</summary>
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

        // Restores the saved value with the current mValue as the fallback. The cast requires a
        // BOSEnum.
        mValue = (BOSEnum)Host.GetSavedValue("Value", mValue);
    }

    internal override void DataSent(object valueObject)
    {
        // Anything other than a BOSEnum, such as a boxed int, is ignored and the current value is
        // kept.
        if (valueObject is not BOSEnum value) 
            return;

        mValue = value;
        Host.ForcePropertyChange("Value");
    }

    internal override void DataReceived(object packet)
    {
        var value = DataToObject(ReadTableType, (ModbusDataFormatEnum) DataFormat, packet);

        if (value == null) 
            return;

        // The decoded value becomes the new Mode. For example, a raw register value of 3 sets Mode
        // to 3. Convert.ToInt32 throws OverflowException for values outside the int range.
        var newValue = Convert.ToInt32(value);

        // Only a changed Mode updates the value, and both Value and Number are announced because
        // they share it.
        if (mValue.Mode != newValue)
        {
            mValue.Mode = newValue;
            Host.ForcePropertyChange("Value");
            Host.ForcePropertyChange("Number");
        }
    }

    /// <summary>
    /// Applies import data.
    /// </summary>
    /// <param name="obj">Import object with data.</param>
    public override void ApplyImportSettings(ImportObject obj)
    {
        ModbusTable = (ModeTableEnum) obj.ModbusTable;
        // The format is matched by enum name, falling back to Signed16Bit when it is Undefined or
        // not a ModeDataFormatEnum name.
        if (obj.DataFormat != ModbusDataFormatEnum.Undefined && Enum.TryParse(typeof(ModeDataFormatEnum), obj.DataFormat.ToString(), out var dataResult))
            DataFormat = (ModeDataFormatEnum) dataResult;
        else
            DataFormat = ModeDataFormatEnum.Signed16Bit;
        // The status channel is enabled only if the import carries a status address. Otherwise the
        // existing status address and table stay as they were.
        UseStatusAddress = obj.StatusAddress.HasValue;
        StatusAddress = obj.StatusAddress.HasValue ? (ushort) obj.StatusAddress.Value : StatusAddress;
        StatusTable = obj.StatusTable.HasValue ? (ModeTableEnum) obj.StatusTable.Value : StatusTable;
    }

    /// <summary>
    /// Converts the input settings to new format.
    /// </summary>
    /// <param name="input">Settings.</param>
    /// <returns>Converted settings.</returns>
    public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
    {
        // Adds a StatusTable entry copied from ModbusTable when the saved list lacks one. Nothing
        // is added if ModbusTable is also absent.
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

    /// <summary>
    /// Shared by the Number and Value setters. It announces both properties through Host and sends
    /// the integer Mode, not the BOSEnum object, to WriteData.
    /// </summary>
    private void ValueChanged()
    {
        if (!PropertiesSetterActionEnabled)
            return;

        Host.ForcePropertyChange("Value");
        Host.ForcePropertyChange("Number");
        WriteData(mValue.Mode);
    }
}
