/*
 * Treats a Modbus TCP buffer as complete when its length equals the MBAP length field plus the six
 * header bytes up to and including that field.
 */
using BOSCommon.Drivers.Common;
using System;

namespace RenriLia.Modbus.Driver.Parsers
{
    public class ModbusTCPPacketParser : ParserBase
    {

        public override bool IsCommandComplete(byte[] buffer, int length)
        {
            if (length > 5)
            {
                // Bytes 4 and 5 hold the length big-endian, and passing them swapped suits
                // BitConverter on a little-endian host.
                int dataLength = ToShort(buffer[5], buffer[4]);
                // Example: a length field of 6 needs exactly 12 bytes, so a buffer with more or
                // fewer bytes returns false.
                if (length == dataLength + 6)
                {
                    return true;
                }
            }
            return false;
        }

        private short ToShort(byte firstByte, byte secondByte)
        {
            return BitConverter.ToInt16(new byte[2] { firstByte, secondByte }, 0);
        }
    }
}
