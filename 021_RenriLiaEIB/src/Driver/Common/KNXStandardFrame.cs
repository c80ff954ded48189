/*
 * Parses raw KNX frame bytes into public fields and builds outgoing standard frames with their
 * trailing checksum. The constructor picks its layout from the control byte: top bit clear plus
 * more than 8 bytes means the extended layout, otherwise the standard one. GetKNXReturnData turns
 * a parsed group frame into a KNXReturnData. GetKNXStandardFrameBytes writes the same standard
 * layout the constructor reads, and CalculateChecksum closes each frame it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace RenriLia.EIB.Driver.Common
{
    public class KNXStandardFrame
    {
        public byte ControlField;
        public byte RepeatFlag;
        public byte ControlFieldExtended;
        public ushort SourceAddress;
        public ushort DestinationAddress;
        public KNXStandardFrameAddressTypeEnum AddressType;
        public byte RoutingCounter;
        public byte DataLength;
        public byte TPCI;
        public byte Sequence;
        public APCIEnum APCI;
        public byte[] Data;
        public byte Checksum;

        public KNXStandardFrame(byte[] bytes)
        {
            ControlField = bytes[0];
            // Holds 0 or 0x20, not a 0/1 flag.
            RepeatFlag = (byte)(bytes[0] & 0x20);
            // If neither branch matches, every field except ControlField and RepeatFlag keeps its
            // default, and Data stays null.
            if (ControlField < 0x80 && bytes.Length > 8)
            {
                ControlFieldExtended = bytes[1];
                // Bytes are swapped before BitConverter, so on a little-endian host the
                // lower-index byte becomes the high byte.
                SourceAddress = BitConverter.ToUInt16(new byte[] { bytes[3], bytes[2] }, 0);
                DestinationAddress = BitConverter.ToUInt16(new byte[] { bytes[5], bytes[4] }, 0);
                AddressType = (KNXStandardFrameAddressTypeEnum)(bytes[1] >> 7);
                RoutingCounter = (byte)((bytes[1] >> 4) & 0b111);
                DataLength = bytes[6];
                TPCI = (byte)(bytes[7] >> 6);
                Sequence = (byte)((bytes[7] >> 2) & 0b1111);
                // APCI is four bits split across two bytes: the low two bits of this byte go high,
                // and the top two bits of the next byte go low.
                byte apci = (byte)((bytes[7] & 0b11) << 2);
                apci += (byte)(bytes[8] >> 6);
                APCI = (APCIEnum)apci;

                // A length of 1 in a short frame means the value is packed into the low six bits
                // of the APCI byte. For example, 0x81 gives APCI 2 and data 1. If DataLength is 0,
                // Take(-1) yields an empty array.
                if (DataLength == 1 && bytes.Length <= 13)
                    Data = new byte[] { (byte)(bytes[8] & 0b111111) };
                else
                    Data = bytes.Skip(9).Take(DataLength - 1).ToArray();

                Checksum = bytes[^1];
                return;
            }

            if (bytes.Length > 7)
            {
                SourceAddress = BitConverter.ToUInt16(new byte[] { bytes[2], bytes[1] }, 0);
                DestinationAddress = BitConverter.ToUInt16(new byte[] { bytes[4], bytes[3] }, 0);
                AddressType = (KNXStandardFrameAddressTypeEnum)(bytes[5] >> 7);
                RoutingCounter = (byte)((bytes[5] >> 4) & 0b111);
                // In the standard layout, the length is the low nibble of the byte that also
                // carries the address type and routing counter.
                DataLength = (byte)(bytes[5] & 0b1111);
                TPCI = (byte)(bytes[6] >> 6);
                Sequence = (byte)((bytes[6] >> 2) & 0b1111);
                byte apci = (byte)((bytes[6] & 0b11) << 2);
                apci += (byte)(bytes[7] >> 6);
                APCI = (APCIEnum)apci;

                if (DataLength == 1 && bytes.Length <= 11)
                    Data = new byte[] { (byte)(bytes[7] & 0b111111) };
                else
                    Data = bytes.Skip(8).Take(DataLength - 1).ToArray();

                Checksum = bytes[^1];
            }
        }

        public KNXReturnData GetKNXReturnData()
        {
            // Only group-addressed frames are reported; any other type yields null.
            if (AddressType != KNXStandardFrameAddressTypeEnum.Group)
                return null;

            KNXReturnData knxData = new KNXReturnData();
            if (APCI == APCIEnum.GroupValueRead)
                knxData.MessageType = KNXMessageType.Read;
            else if (APCI == APCIEnum.GroupValueResponse)
                knxData.MessageType = KNXMessageType.Response;
            else if (APCI == APCIEnum.GroupValueWrite)
                knxData.MessageType = KNXMessageType.Write;
            else
                knxData.MessageType = KNXMessageType.Raw;

            knxData.Address = AddressHelper.GroupToString(GroupAddressesType.ThreeLevel, DestinationAddress);
            knxData.Data = Data;
            return knxData;
        }

        public static byte[] GetKNXStandardFrameBytes(APCIEnum apci, ushort sourceAddress, ushort destinationAddress, byte[] data, bool shortData)
        {
            byte[] sourceAddressBytes = BitConverter.GetBytes(sourceAddress);
            byte[] destinationAddressBytes = BitConverter.GetBytes(destinationAddress);
            int frameLength = 7; //0xBC + 2x sourceAddress + 2x destinationAddress + data Length + apci
            List<byte> knxStandardFrameBytes = new List<byte>(frameLength);
            // SetCount makes the first seven slots writable through the span. The span is not used
            // after Add, because Add may reallocate the list's storage.
            CollectionsMarshal.SetCount(knxStandardFrameBytes, frameLength);
            Span<byte> knxStandardFrameSpan = CollectionsMarshal.AsSpan(knxStandardFrameBytes);

            int knxStandardFrameIndex = 0;
            knxStandardFrameSpan[knxStandardFrameIndex++] = 0xBC;
            // On a little-endian host, index 1 of GetBytes is the high byte, so addresses are
            // written big-endian, as the constructor reads them.
            knxStandardFrameSpan[knxStandardFrameIndex++] = sourceAddressBytes[1];
            knxStandardFrameSpan[knxStandardFrameIndex++] = sourceAddressBytes[0];
            knxStandardFrameSpan[knxStandardFrameIndex++] = destinationAddressBytes[1];
            knxStandardFrameSpan[knxStandardFrameIndex++] = destinationAddressBytes[0];
            // 0xD1 decodes through the constructor as group address type, routing counter 5 and
            // length 1. Adding data.Length makes the length field count the APCI byte plus the
            // data.
            knxStandardFrameSpan[knxStandardFrameIndex++] = (byte)(0xD1 + data.Length);
            // This leaves TPCI and sequence at zero.
            knxStandardFrameSpan[knxStandardFrameIndex++] = (byte)((byte)apci >> 2);
            
            List<byte> knxStandardFrame = knxStandardFrameBytes;
            if (shortData)
            {
                // data[0] must fit in six bits, or it carries into the APCI bits. For example,
                // apci 2 and data {1} give 0x81.
                knxStandardFrame.Add((byte)((((byte)apci << 6) & 0xC0) + data[0]));
                // The short value sits inside the APCI byte, so the length nibble drops by one. In
                // that example it falls from 2 to 1.
                knxStandardFrame[5]--;
            }
            else
            {
                knxStandardFrame.Add((byte)(((byte)apci << 6) & 0xC0));
                knxStandardFrame.AddRange(data);
            }

            // The checksum covers every byte before it and is appended last.
            byte checksum = CalculateChecksum(knxStandardFrame.ToArray());
            knxStandardFrame.Add(checksum);
            return knxStandardFrame.ToArray();
        }

        public static byte CalculateChecksum(byte[] bytes)
        {
            int checksum = 0;
            foreach (byte b in bytes)
                checksum ^= b;

            // Negating x+1 equals the bitwise NOT of x, so the result is ~XOR. For example, an XOR
            // of 0x12 gives 0xED, and an empty array gives 0xFF.
            checksum++;
            checksum *= -1;
            return (byte)(checksum & 0xFF);
        }
    }
}
