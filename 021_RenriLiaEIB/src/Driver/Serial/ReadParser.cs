/*
 * Turns a received frame into a KNXReturnData holding a message type, a group address string and
 * value bytes. It returns null when the frame is too short, when the high bit of byte 11 is clear,
 * or when the frame declares more value bytes than it holds. Offsets are fixed: the address is at
 * 9–10, byte 11 holds that flag and the length nibble, byte 13 the type, and values start at 13 or
 * 14.
 */
using RenriLia.EIB.Driver.Common;
using System;
using System.Text;

namespace RenriLia.EIB.Driver.Serial
{
    public static class ReadParser
    {

        /// <summary>
        /// Exchanges the two bytes whatever the host byte order, so 0x1234 becomes 0x3412.
        /// </summary>
        private static ushort swap(ushort toSwap)
        {
            Byte[] buffer = BitConverter.GetBytes(toSwap);
            Byte[] bytes = BitConverter.GetBytes(toSwap);
            bytes[0] = buffer[1];
            bytes[1] = buffer[0];

            return BitConverter.ToUInt16(bytes, 0);
        }

        /// <summary>
        /// Splits the swapped value into 5, 3 and 8 bits as first/second/third part. Example: wire
        /// bytes 0x0A 0x03 read on a little-endian host give 0x030A, which swaps to 0x0A03 and
        /// yields "1/2/3".
        /// </summary>
        private static string getGroupAddressStr(ushort gad)
        {
            ushort buffer = swap(gad);
            ushort Addr1 = (ushort)(buffer >> 11);
            ushort Addr2 = (ushort)(buffer & 0x07ff);
            ushort Addr3 = (ushort)(Addr2 >> 8);
            Addr2 = (ushort)(Addr2 & 0xff);
            return Addr1.ToString() + "/" + Addr3.ToString() + "/" + Addr2.ToString();
        }

        public static KNXReturnData prepareMessageForServer(byte[] data)
        {
            byte[] buffer = data;

            if (buffer == null || buffer.Length <= (int)Defines.EIB_SENT_APCI_BYTE)
                return null;

            if ((buffer[11] & 0x80) == 0)
                return null;

            Buffer.BlockCopy(data, 0, buffer, 0, data.Length);
            KNXReturnData returnData = new KNXReturnData();

            // --- type of KNX messages
            byte KNXMsgType = buffer[(int)Defines.EIB_SENT_APCI_BYTE];
            // Only exactly 0x00 counts as a read; type bytes 0x01 to 0x3F match no branch and
            // leave MessageType at its default.
            if (KNXMsgType == 0x00)
            {
                returnData.MessageType = KNXMessageType.Read;
            }
            else if (KNXMsgType >= 0x40 && KNXMsgType < 0x80)
            {
                returnData.MessageType = KNXMessageType.Response;
            }
            else if (KNXMsgType >= 0x80)
            {
                returnData.MessageType = KNXMessageType.Write;
            }

            // --- group address
            ushort groupAddress = BitConverter.ToUInt16(buffer, 9);
            returnData.Address = getGroupAddressStr(groupAddress);

            // --- data
            byte dataLength = (byte)(buffer[11] & 0x0F); // 1-based
            // A length of n needs bytes up to index 12 + n. For n = 1 only index 13 is read, and
            // the first check already guarantees it.
            if (dataLength > 1 && buffer.Length < 13 + dataLength)
                return null;
            switch (dataLength)
            {
                // With n = 1 the value is the low six bits of the type byte itself, so 0x81 is a
                // write of 1. For n from 2 to 5, n - 1 bytes are copied from index 14. An n of 0
                // or above 5 leaves Data unset.
                case 1:
                    {
                        returnData.Data = new byte[1];
                        returnData.Data[0] = (byte)(buffer[13] & 0x3F);
                        break;
                    }
                case 2:
                    {
                        returnData.Data = new byte[1];
                        Buffer.BlockCopy(buffer, 14, returnData.Data, 0, 1);
                        break;
                    }
                case 3:
                    {
                        returnData.Data = new byte[2];
                        Buffer.BlockCopy(buffer, 14, returnData.Data, 0, 2);
                        break;
                    }
                case 4:
                    {
                        returnData.Data = new byte[3];
                        Buffer.BlockCopy(buffer, 14, returnData.Data, 0, 3);
                        break;
                    }
                case 5:
                    {
                        returnData.Data = new byte[4];
                        Buffer.BlockCopy(buffer, 14, returnData.Data, 0, 4);
                        break;
                    }
            }

            return returnData;
        }
    }
}
