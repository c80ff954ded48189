using System;

namespace RenriLia.Modbus.Sys
{
    /// <summary>
    /// Builds Modbus requests and reads replies. A built packet is laid out as a Modbus TCP frame
    /// with the RTU CRC behind it: the 6-byte MBAP header (transaction id, protocol id 0, length,
    /// all big-endian), the unit id, the PDU, then the CRC-16 of unit id and PDU (low byte first).
    /// The drivers cut from it what their transport sends (TCP drops the CRC, RTU the header,
    /// ASCII both). A reply is read in the same header-prefixed layout.
    /// </summary>
    public static class ModbusPacket
    {
        private static int mTransactionId;

        /// <summary>
        /// A request of function 1-6: starting address (less the offset) and a quantity or value.
        /// </summary>
        public static byte[] CreateSinglePacket(int startingAddress, int offset, int value, byte slave, byte functionCode)
        {
            byte[] packet = new byte[14];
            SetHeader(packet, slave, functionCode, 6);
            SetWord(packet, 8, startingAddress - offset);
            SetWord(packet, 10, value);
            SetCRC(packet);
            return packet;
        }

        /// <summary>Write multiple coils (15): the bits packed low bit first.</summary>
        public static byte[] CreateMultiplePacket(int startingAddress, int offset, bool[] values, byte slave, byte byteCount, byte[] length, byte functionCode, int capacity)
        {
            byte[] packet = CreateMultipleHeader(startingAddress, offset, values.Length, slave, byteCount, length, functionCode, capacity);
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i])
                {
                    packet[13 + i / 8] |= (byte) (1 << (i % 8));
                }
            }

            SetCRC(packet);
            return packet;
        }

        /// <summary>Write multiple registers (16): one big-endian word a value.</summary>
        public static byte[] CreateMultiplePacket(int startingAddress, int offset, int[] values, byte slave, byte byteCount, byte[] length, byte functionCode, int capacity)
        {
            byte[] packet = CreateMultipleHeader(startingAddress, offset, values.Length, slave, byteCount, length, functionCode, capacity);
            for (int i = 0; i < values.Length; i++)
            {
                SetWord(packet, 13 + i * 2, values[i]);
            }

            SetCRC(packet);
            return packet;
        }

        /// <summary>Read/write multiple registers (23): the read range, then the write range and its words.</summary>
        public static byte[] CreateMultipleReadWritePacket(int startingAddressRead, int startingAddressWrite, int offset, byte slave, int[] values, byte functionCode, int quantityRead)
        {
            byte[] packet = new byte[6 + 11 + values.Length * 2 + 2];
            SetHeader(packet, slave, functionCode, 11 + values.Length * 2);
            SetWord(packet, 8, startingAddressRead - offset);
            SetWord(packet, 10, quantityRead);
            SetWord(packet, 12, startingAddressWrite - offset);
            SetWord(packet, 14, values.Length);
            packet[16] = (byte) (values.Length * 2);
            for (int i = 0; i < values.Length; i++)
            {
                SetWord(packet, 17 + i * 2, values[i]);
            }

            SetCRC(packet);
            return packet;
        }

        /// <summary>
        /// Reads a reply to a request of the given function. False when the reply is to another
        /// function or too short. An exception reply (function | 0x80) sets isException and names
        /// its code in error. A read gives bool[] (bits, low bit first) or int[] (register words);
        /// a write gives null.
        /// </summary>
        public static bool ParsePacket(byte[] data, byte functionCode, out bool isException, out object resultValue, out string error)
        {
            isException = false;
            resultValue = null;
            error = null;
            if (data == null || data.Length < 9)
            {
                return false;
            }

            if (data[7] == (functionCode | 0x80))
            {
                isException = true;
                error = GetExceptionText(data[8]);
                return true;
            }

            if (data[7] != functionCode)
            {
                return false;
            }

            int byteCount = data[8];
            switch (functionCode)
            {
                case 1:
                case 2:
                    if (data.Length < 9 + byteCount) return false;
                    var bits = new bool[byteCount * 8];
                    for (int i = 0; i < bits.Length; i++)
                    {
                        bits[i] = (data[9 + i / 8] & (1 << (i % 8))) != 0;
                    }

                    resultValue = bits;
                    return true;
                case 3:
                case 4:
                case 23:
                    if (data.Length < 9 + byteCount) return false;
                    var words = new int[byteCount / 2];
                    for (int i = 0; i < words.Length; i++)
                    {
                        words[i] = (data[9 + i * 2] << 8) | data[10 + i * 2];
                    }

                    resultValue = words;
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>CRC-16 (reflected polynomial 0xA001, start 0xFFFF) of the bytes from offset.</summary>
        public static ushort CalculateCRC(byte[] data, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (ushort) ((crc >> 1) ^ 0xA001) : (ushort) (crc >> 1);
                }
            }

            return crc;
        }

        private static byte[] CreateMultipleHeader(int startingAddress, int offset, int quantity, byte slave, byte byteCount, byte[] length, byte functionCode, int capacity)
        {
            byte[] packet = new byte[capacity];
            SetHeader(packet, slave, functionCode, (length[1] << 8) | length[0]);
            SetWord(packet, 8, startingAddress - offset);
            SetWord(packet, 10, quantity);
            packet[12] = byteCount;
            return packet;
        }

        private static void SetHeader(byte[] packet, byte slave, byte functionCode, int length)
        {
            SetWord(packet, 0, System.Threading.Interlocked.Increment(ref mTransactionId));
            SetWord(packet, 4, length);
            packet[6] = slave;
            packet[7] = functionCode;
        }

        private static void SetCRC(byte[] packet)
        {
            ushort crc = CalculateCRC(packet, 6, packet.Length - 8);
            packet[packet.Length - 2] = (byte) (crc & 0xFF);
            packet[packet.Length - 1] = (byte) (crc >> 8);
        }

        private static void SetWord(byte[] packet, int index, int value)
        {
            packet[index] = (byte) (value >> 8);
            packet[index + 1] = (byte) value;
        }

        private static string GetExceptionText(byte code)
        {
            switch (code)
            {
                case 1: return "Illegal function";
                case 2: return "Illegal data address";
                case 3: return "Illegal data value";
                case 4: return "Slave device failure";
                case 5: return "Acknowledge";
                case 6: return "Slave device busy";
                case 8: return "Memory parity error";
                case 10: return "Gateway path unavailable";
                case 11: return "Gateway target device failed to respond";
                default: return $"Exception code {code}";
            }
        }
    }
}
