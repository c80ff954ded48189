/*
 * Narrow per-type choices of table and format for the data point classes. Their numbers match
 * ModbusTableEnum and ModbusDataFormatEnum, so a property can be cast straight across; for
 * example, HoldingRegisters is 3 in both.
 */
namespace RenriLia.Modbus.DPT
{
  public enum BooleanDataFormatEnum
  {
    Boolean1Bit = 0
  }

  public enum BooleanTableEnum
  {
    Coils = 0,
    Inputs = 1,
    InputRegisters = 2,
    HoldingRegisters = 3
  }

  public enum DoubleDataFormatEnum
  {
    /// <summary>
    /// The numbers follow ModbusDataFormatEnum; 8 is missing because it is ASCII there.
    /// </summary>
    IEEE32Bit = 1,
    Unsigned16Bit = 2,
    Signed16Bit = 3,
    Signed32Bit = 4,
    Unsigned32Bit = 5,
    Signed64Bit = 7,
    Unsigned64Bit = 6,
    IEEE64Bit = 9
  }

  public enum DoubleTableEnum
  {
    InputRegisters = 2,
    HoldingRegisters = 3
  }

  public enum IntegerDataFormatEnum
  {
    Unsigned16Bit = 2,
    Signed16Bit = 3,
    Signed32Bit = 4
  }

  public enum IntegerTableEnum
  {
    InputRegisters = 2,
    HoldingRegisters = 3
  }

  public enum ModeDataFormatEnum
  {
    Unsigned16Bit = 2,
    Signed16Bit = 3,
    Signed32Bit = 4
  }

  public enum ModeTableEnum
  {
    InputRegisters = 2,
    HoldingRegisters = 3
  }

  public enum UIntegerDataFormatEnum
  {
    /// <summary>
    /// Its number 5 matches Unsigned32Bit in ModbusDataFormatEnum, though the names differ.
    /// </summary>
    USigned32Bit = 5
  }

  public enum UIntegerTableEnum
  {
    InputRegisters = 2,
    HoldingRegisters = 3
  }

  public enum UStringTableEnum
  {
    InputRegisters = 2,
    HoldingRegisters = 3
  }
}
