/*
 * Modbus function codes as byte values, so a member can be cast straight into the function code
 * byte of a request. Both read and write codes are listed, along with diagnostic ones.
 */
using BOSCommon.Node.Common;

namespace RenriLia.Modbus.Driver.Common
{
  public enum ModbusFunctionCode : byte
  {
    ReadDiscreteInputs = 0x02,
    ReadCoils = 0x01,
    WriteSingleCoil = 0x05,
    WriteMultipleCoils = 0x0F,
    ReadInputRegister = 0x04,
    ReadHoldingRegisters = 0x03,
    WriteSingleRegister = 0x06,
    WriteMultipleRegisters = 0x10,
    ReadWriteMultipleRegisters = 0x17,
    MaskWriteRegister = 0x16,
    ReadFIFOQueue = 0x18,
    ReadFileRecord = 0x14,
    WriteFileRecord = 0x15,
    ReadExceptionStatus = 0x07,
    Diagnostic = 0x08,
    GetComEventCounter = 0x0B,
    GetComEventLog = 0x0C,
    ReportServerID = 0x11,
    EncapsulatedInterfaceTransport = 0x2B
  }
}
