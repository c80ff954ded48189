/*
 * Finds a complete Modbus RTU response in a receive buffer. IsCommandComplete scans the received
 * bytes at each offset for a slave byte followed by a function code. It works out the expected
 * frame length from that function's response layout and accepts the first candidate whose trailing
 * CRC matches. The matched frame is kept so that GetLastValidCommandBytes can return it instead of
 * the whole buffer, and each IsCommandComplete call clears it first.
 */
using BOSCommon.Drivers.Common;
using RenriLia.Modbus.Driver.Common;
using System;
using System.Linq;

namespace RenriLia.Modbus.Driver.Parsers
{
    public class ModbusRTUPacketParser : ParserBase
    {
        /// <summary>
        /// Frame matched by the latest check, or null when none matched.
        /// </summary>
        private byte[] mLastValidBytes;

        public ModbusRTUPacketParser()
        {
            mLastValidBytes = null;
        }

        public override bool IsCommandComplete(byte[] data, int length)
        {
            mLastValidBytes = null;
            // Five bytes is the shortest frame: slave, function, one data byte and two CRC bytes.
            return length > 4 && GetModbusFrame(data.Take(length).ToArray());
        }

        private bool GetModbusFrame(byte[] incomingBytes)
        {
            // Trying every start offset passes over leading bytes that do not begin a valid frame.
            for (int a = 0; a + 4 < incomingBytes.Length; a++)
            {
                byte functionCode = incomingBytes[a + 1];
                // Exception responses set the high bit of the function code; stripping it here
                // lets the defined-code check accept them.
                if (functionCode > 128)
                {
                    functionCode -= 128;
                }
                if (Enum.IsDefined(typeof(ModbusFunctionCode), functionCode))
                {
                    int responseLength = 0;
                    // The raw byte is cast here, so an exception response keeps its high bit and
                    // reaches only the last branch.
                    ModbusFunctionCode code = (ModbusFunctionCode)incomingBytes[a + 1];
                    if (code == ModbusFunctionCode.ReadCoils ||
                        code == ModbusFunctionCode.ReadDiscreteInputs ||
                        code == ModbusFunctionCode.ReadHoldingRegisters ||
                        code == ModbusFunctionCode.ReadInputRegister ||
                        code == ModbusFunctionCode.ReadWriteMultipleRegisters ||
                        code == ModbusFunctionCode.GetComEventLog ||
                        code == ModbusFunctionCode.ReadFileRecord ||
                        code == ModbusFunctionCode.WriteFileRecord ||
                        code == ModbusFunctionCode.ReportServerID)  //Responses with number of data bytes
                    {
                        // Example: a two-register read reply carries byte count 4, so byteCount is
                        // 5 and the frame is 2 + 5 + 2 = 9 bytes.
                        int byteCount = incomingBytes[a + 2] + 1; //plus one because the Byte Count itself is not counted
                        responseLength = 2 + byteCount + 2; //2 CRC at the end
                        // When the buffer is too short for a frame at this offset, the next offset
                        // is tried; if none fits, the method returns false.
                        if (incomingBytes.Length < responseLength + a)
                        {
                            continue;
                        }
                    }
                    else if (code == ModbusFunctionCode.ReadExceptionStatus)      //Responses with 1 byte of data
                    {
                        int byteCount = 1;
                        responseLength = 2 + byteCount + 2;  //2 CRC at the end
                        if (incomingBytes.Length < responseLength + a)
                        {
                            continue;
                        }
                    }
                    else if (code == ModbusFunctionCode.WriteSingleCoil ||
                        code == ModbusFunctionCode.WriteSingleRegister ||
                        code == ModbusFunctionCode.WriteMultipleCoils ||
                        code == ModbusFunctionCode.WriteMultipleRegisters ||
                        code == ModbusFunctionCode.GetComEventCounter)  //Responses with 4 bytes of data
                    {
                        int byteCount = 4;
                        responseLength = 2 + byteCount + 2;  //2 CRC at the end
                        if (incomingBytes.Length < responseLength + a)
                        {
                            continue;
                        }
                    }
                    else if (code == ModbusFunctionCode.MaskWriteRegister)
                    {
                        int byteCount = 6;
                        responseLength = 2 + byteCount + 2;  //2 CRC at the end
                        if (incomingBytes.Length < responseLength + a)
                        {
                            continue;
                        }
                    }
                    else if (code == ModbusFunctionCode.ReadFIFOQueue)     //Responses with 2 bytes of data
                    {
                        // The count is big-endian on the wire, and Reverse puts it into the order
                        // BitConverter reads on a little-endian host; the added two cover the
                        // count field itself.
                        int byteCount = BitConverter.ToUInt16(incomingBytes.Skip(a + 2).Take(2).Reverse().ToArray(), 0) + 2;  //plus two because FIFO Count (unsigned 16) is included into Byte Count which is not counted
                        responseLength = 2 + byteCount + 2;  //2 CRC at the end
                        if (incomingBytes.Length < responseLength + a)
                        {
                            continue;
                        }
                    }
                    else if ((byte)code > 128)  //Exception (functionCode + 0x80)
                    {
                        int byteCount = 1; //Exception Code
                        responseLength = 2 + byteCount + 2;  //2 CRC at the end
                        if (incomingBytes.Length < responseLength + a)
                        {
                            continue;
                        }
                    }
                    // A defined code with no branch above leaves the length at 0, and that offset
                    // is passed over.
                    if (responseLength != 0)
                    {
                        byte[] modbusFrame = incomingBytes.Skip(a).Take(responseLength).ToArray();
                        // A CRC mismatch moves on to the next offset instead of failing.
                        if (CheckCRC(modbusFrame))
                        {
                            mLastValidBytes = modbusFrame;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public override byte[] GetLastValidCommandBytes()
        {
            // Falls back to the base parser's bytes when the latest check matched no frame.
            if (mLastValidBytes != null) return mLastValidBytes;
            return base.GetLastValidCommandBytes();
        }

        /// <summary>
        /// Standard Modbus CRC-16: it starts at 0xFFFF and applies the reflected polynomial 0xA001
        /// over every byte except the last two, which must hold the result low byte first.
        /// </summary>
        private static bool CheckCRC(byte[] data)
        {
            ushort CRCFull = 0xFFFF;

            for (int i = 0; i < (data.Length - 2); i++)
            {
                CRCFull = (ushort)(CRCFull ^ data[i]);

                for (int j = 0; j < 8; j++)
                {
                    if ((CRCFull & 0x0001) != 0)
                    {
                        CRCFull >>= 1;
                        CRCFull ^= 0xA001;
                    }
                    else
                        CRCFull >>= 1;
                }
            }
            return (data[data.Length - 2] == (byte)(CRCFull & 0x00FF)) && (data[data.Length - 1] == (byte)(CRCFull >> 8));
        }

    }
}
