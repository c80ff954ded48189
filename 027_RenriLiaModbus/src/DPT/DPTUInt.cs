/*
 * A data point holding an unsigned 32-bit value read from input or holding registers. Setting
 * Value raises change notifications and, when setter actions are enabled, writes the value to the
 * device. Incoming packets are decoded with ReadTableType and update the value only when it
 * changes. Legacy import and settings conversion map older data onto these properties.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using RenriLia.Modbus.Common;
using System.Runtime.Serialization;
using RenriLia.Modbus.Driver.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using static BOSCommon.XNa.NetFrameworkCompatibility;

namespace RenriLia.Modbus.DPT
{
  [Serializable]
  [NodeInfo(
      DisplayName = "Unsigned Integer",
      Icon = "DeviceInteger.svg",
      Info = "Object for converting data to unsigned integer type.",
      Description = "This object converts data from 'InputRegisters' or 'HoldingRegisters' Modbus table to unsigned integer data type.",
      Parents = "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus; " +
                "RenriLia.Modbus.ModbusSlave, RenriLia.Modbus"
  )]
  public class DPTUInt : ModbusDataPoint, IConvertSettings
  {
    private uint mValue;
    private UIntegerTableEnum mModbusTable;
    private UIntegerDataFormatEnum mDataFormat;
    private UIntegerTableEnum mStatusTable;

    public DPTUInt()
    {
    }

    public DPTUInt(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override void OnCreate()
    {
      base.OnCreate();
      // New points default to holding registers for both reading and status, with a 32-bit
      // unsigned format.
      ModbusTable = UIntegerTableEnum.HoldingRegisters;
      StatusTable = UIntegerTableEnum.HoldingRegisters;
      DataFormat = UIntegerDataFormatEnum.USigned32Bit;
    }

    [NodeSetting("Modbus Table", "Modbus data table.", Category = "Data")]
    public UIntegerTableEnum ModbusTable
    {
      get => mModbusTable;
      set
      {
        mModbusTable = value;
        // TableType and ReadTableType are derived from this table, so their changes are raised
        // too.
        OnPropertyChanged(nameof(TableType));
        OnPropertyChanged(nameof(ReadTableType));
        OnPropertyChanged(nameof(ModbusTable));
      }
    }

    [NodeSetting("Data Format", "Modbus data format.", Category = "Data")]
    public UIntegerDataFormatEnum DataFormat
    {
      get => mDataFormat;
      set
      {
        mDataFormat = value;
        OnPropertyChanged(nameof(Format));
        OnPropertyChanged(nameof(DataFormat));
      }
    }

    [NodeSetting(
        "Status Table",
        "Modbus status data table.",
        Category = "Status",
        FilterPropertyName = nameof(UseStatusAddress),
        FilterPropertyValue = true
    )]
    public UIntegerTableEnum StatusTable
    {
      get => mStatusTable;
      set
      {
        mStatusTable = value;
        OnPropertyChanged(nameof(ReadTableType));
        OnPropertyChanged(nameof(StatusTable));
      }
    }

    [NodeValue("Value", "Current object's value.")]
    public uint Value
    {
      get => mValue;
      set
      {
        mValue = value;
        OnPropertyChanged(nameof(ValueObject));
        OnPropertyChanged(nameof(WriteValue));
        OnPropertyChanged(nameof(Value));

        // With setter actions disabled, only the local value and its notifications change; nothing
        // is written.
        if (!PropertiesSetterActionEnabled)
        {
          return;
        }

        WriteData(mValue);
      }
    }

    public override object ValueObject => mValue;
    public override object WriteValue => mValue;

    /// <summary>
    /// A direct cast that depends on UIntegerTableEnum sharing ModbusTableEnum's numbers.
    /// </summary>
    public override ModbusTableEnum TableType => (ModbusTableEnum)ModbusTable;

    public override ModbusTableEnum ReadTableType =>
        UseStatusAddress == false
            ? (ModbusTableEnum)ModbusTable
            : (ModbusTableEnum)StatusTable;

    public override ModbusDataFormatEnum Format => (ModbusDataFormatEnum)DataFormat;

    protected override void OnInit()
    {
      base.OnInit();

      // Restores the saved value into the field directly, so no write is triggered.
      mValue = (uint)Host.GetSavedValue(nameof(Value), mValue);
    }

    internal override void DataSent(object valueObject)
    {
      // The value passed by Value's setter and by WriteCurrentValue is a boxed uint, which this
      // unboxing requires.
      mValue = (uint)valueObject;
      Host.ForcePropertyChange(nameof(Value));
    }

    internal override void DataReceived(object packet)
    {
      // A null packet, or a table DataToObject does not handle, gives null and leaves the value
      // unchanged.
      var value = DataToObject(ReadTableType, (ModbusDataFormatEnum)DataFormat, packet);

      if (value == null)
      {
        return;
      }

      var newValue = Convert.ToUInt32(value);

      // Notifies only on an actual change, so repeated cyclical reads of the same value stay
      // quiet.
      if (mValue != newValue)
      {
        mValue = newValue;
        Host.ForcePropertyChange(nameof(Value));
      }
    }

    #region Legacy

    public override void ApplyImportSettings(ImportObject obj)
    {
      ModbusTable = (UIntegerTableEnum)obj.ModbusTable;
      if (obj.DataFormat != ModbusDataFormatEnum.Undefined)
      {
        // ModbusDataFormatEnum names such as Unsigned32Bit are not members of
        // UIntegerDataFormatEnum, so a named format falls to the else branch and USigned32Bit.
        if (Enum.TryParse(typeof(UIntegerDataFormatEnum), obj.DataFormat.ToString(), out var format))
        {
          DataFormat = (UIntegerDataFormatEnum)format;
        }
        else
        {
          DataFormat = UIntegerDataFormatEnum.USigned32Bit;
        }
      }
      else
      {
        DataFormat = UIntegerDataFormatEnum.USigned32Bit;
      }

      // Status reading is turned on only when the import carries a status address. Otherwise the
      // current StatusAddress and StatusTable are kept.
      UseStatusAddress = obj.StatusAddress != null;
      StatusAddress = obj.StatusAddress != null ? (ushort)obj.StatusAddress : StatusAddress;
      StatusTable = obj.StatusTable != null ? (UIntegerTableEnum)obj.StatusTable : StatusTable;
    }

    /// <summary>
    /// When the stored settings lack StatusTable, it is added with ModbusTable's value, as OnCreate
    /// does for new points. The base step then carries SlaveAddress over to SlaveAddressOld.
    /// </summary>
    public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
    {
      if (input.FirstOrDefault(x => x.Name == nameof(StatusTable)) == null)
      {
        var st = input.FirstOrDefault(x => x.Name == nameof(ModbusTable));

        if (st != null)
        {
          input.Add(new(nameof(StatusTable), st.Value));
        }
      }

      return ConvertSettingsBase(input);
    }

    #endregion
  }
}
