/*
 * Enums shared by the Modbus driver: register tables, value formats, read and write modes,
 * connection kinds, serial framing and data point kinds. CsvValue gives a member's text form in
 * CSV data, and Description gives display text. ModbusConnectionType converts through those
 * descriptions.
 */
using BOSCommon.Data.Converters;
using BOSCommon.Parsing;
using System.ComponentModel;

namespace RenriLia.Modbus.Common
{
  /// <summary>
  /// The numbers matter: Coils 0, Inputs 1, InputRegisters 2, HoldingRegisters 3. The DPT table
  /// enums reuse these numbers and are cast straight to this type.
  /// </summary>
  public enum ModbusTableEnum
  {
    Coils,
    Inputs,

    [CsvValue("Input Registers")]
    InputRegisters,

    [CsvValue("Holding Registers")]
    HoldingRegisters,
  }

  public enum ModbusDataFormatEnum
  {
    /// <summary>
    /// Because Undefined is -1, the members that follow count from 0: Boolean1Bit 0, IEEE32Bit 1,
    /// up to ASCII 8 and IEEE64Bit 9. The DPT format enums are cast by these numbers.
    /// </summary>
    Undefined = -1,
    [CsvValue("Boolean")]
    Boolean1Bit,

    [CsvValue("Float32")]
    IEEE32Bit,

    [CsvValue("Uint16")]
    Unsigned16Bit,

    [CsvValue("Int16")]
    Signed16Bit,

    [CsvValue("Int32")]
    Signed32Bit,

    [CsvValue("Uint32")]
    Unsigned32Bit,

    [CsvValue("Uint64")]
    Unsigned64Bit,

    [CsvValue("Int64")]
    Signed64Bit,
    /// <summary>
    /// ASCII has no CsvValue, unlike its neighbours.
    /// </summary>
    ASCII,

    [CsvValue("Float64")]
    IEEE64Bit,

  }

  public enum ModbusReadType
  {
    [Description("Read Single")]
    ReadSingle,

    [Description("Read Multiple")]
    ReadMultiple
  }

  public enum ModbusWriteType
  {
    [Description("Write Single")]
    WriteSingle,

    [Description("Write Multiple")]
    WriteMultiple
  }

  [TypeConverter(typeof(DescriptionEnumConverter))]
  public enum ModbusConnectionType
  {
    [Description("TCP")]
    TCP,

    [Description("Serial")]
    Serial,

    [Description("Jigsaw Pro")]
    Jigsaw
  }

  public enum SerialTransmissionModes
  {
    [Description("RTU")]
    RTU,

    [Description("ASCII")]
    ASCII
  }

  public enum ModbusDataPointTypes
  {
    Undefined,
    String,
    Boolean,
    Double,
    Integer,
    Mode,

    [CsvValue("UnsignedInteger")]
    UInt
  }
}
