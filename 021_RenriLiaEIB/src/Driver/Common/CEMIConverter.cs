using RenriLia.EIB.Driver.Tunneling;
using RenriLia.EIB.Driver.Tunneling.Enums;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Linq;
using System.Text;


namespace RenriLia.EIB.Driver.Common
{
    /// <summary>
    /// Convert a CEMI (Common Extended Message Interface) tpye of KNX message
    /// </summary>
    public class CEMIConverter
    {  
        /// <summary>
        /// KNX Frame to a CEMI message
        /// </summary>
        /// <param name="knxFrameBytes">The original bytes of a KNX frame message</param>
        /// <returns>A converted CEMI message</returns>
        public byte[] KNXFrameToCemi(byte[] knxFrameBytes)
        {
            // Bus frames received from the bus become indications (L_Data.ind).
            return ToCemi(knxFrameBytes, CemiMessageCodes.L_Data_ind);
        }

        /// <summary>
        /// KNX Frame to a CEMI confirmation message
        /// </summary>
        /// <param name="knxFrameBytes">The original bytes of a KNX frame message</param>
        /// <param name="failed">The request has failed</param>
        /// <returns>A converted CEMI message</returns>
        public byte[] KNXFrameToConfirmation(byte[] knxFrameBytes, bool failed)
        {
            var cemiMessage = ToCemi(knxFrameBytes, CemiMessageCodes.L_Data_con);
            if(failed)
            {
                // Bit 0 of control field 1 (cEMI byte 2 with no additional info) is the confirm
                // error flag, which IsFailedConfirmation reads.
                cemiMessage[2] = (byte)(cemiMessage[2] | 0x01);
            }
            return cemiMessage;
        }

        /// <summary>
        /// Convert to CEMI message
        /// </summary>
        /// <param name="knxFrameBytes">The original bytes of a KNX frame message</param>
        /// <param name="messageCode">The messqage code for the CEMI message</param>
        /// <returns>A converted CEMI message</returns>
        private static byte[] ToCemi(byte[] knxFrameBytes, CemiMessageCodes messageCode)
        {
            var cemi = new List<byte>();
            cemi.Add((byte)messageCode);
            // The indexes below assume the additional info length is zero.
            cemi.Add(0x00); // 0x00 = No additionalInfoSize for CEMI (Common External Message Interface).

            cemi.Add(knxFrameBytes[0]);

            // knxFrameBytes[0]>=0x80 means that it is an extendedFrame (it uses 8 bytes for address type, it is NOT supported by BOS DrivermanagerKNX)
            if (knxFrameBytes[0] < 0x80 && knxFrameBytes.Length > 6)
            {
                cemi.Add(knxFrameBytes[1]);
                cemi.AddRange(knxFrameBytes.Skip(2).Take(4));
                cemi.Add(knxFrameBytes[6]);
                var remainingFrameBytes = knxFrameBytes.Skip(7).ToArray();
                // The last frame byte is the checksum and is dropped.
                cemi.AddRange(remainingFrameBytes.Take(remainingFrameBytes.Length - 1));
            }
            else if(knxFrameBytes.Length > 5)
            {
                // Builds control field 2 from the routing nibble of byte 5 and moves the length
                // nibble into its own byte, as cEMI needs.
                cemi.Add((byte)(knxFrameBytes[5] & 0xF0));
                cemi.AddRange(knxFrameBytes.Skip(1).Take(4));
                cemi.Add((byte)(knxFrameBytes[5] & 0xF));
                var remainingFrameBytes = knxFrameBytes.Skip(6).ToArray();
                cemi.AddRange(remainingFrameBytes.Take(remainingFrameBytes.Length-1));
            }

            // Frames too short for either branch yield only message code, zero info length and the
            // first control byte.
            return cemi.ToArray();

        }

        public byte[] CemiToKnxFrame(CEMIMessage cemiMessage)
        {
            byte dataLength = (byte)cemiMessage.DataLength;// APDU includes the APCI byte, we don't have to add 1
            // Masking 0xFD clears bit 1, a cEMI-only bit, before the byte goes onto the bus.
            List<byte> cemiframe = new List<byte>() { (byte)(cemiMessage.ControlField1 & 0xFD) };

            if (cemiMessage.ControlField1 < 128) // Not an extended frame
            {
                cemiframe.Add(cemiMessage.ControlField2);
            }

            // Add Source adress
            byte[] src = BitConverter.GetBytes(cemiMessage.SourceAddress);
            // Addresses go onto the bus high byte first, so the little-endian bytes are reversed.
            cemiframe.Add(src[1]);
            cemiframe.Add(src[0]);

            // Add Destination adress
            byte[] dest = BitConverter.GetBytes(cemiMessage.DestinationAddress);
            cemiframe.Add(dest[1]);
            cemiframe.Add(dest[0]);

            if (cemiMessage.ControlField1 < 128) // Not an extended frame 
            {
                cemiframe.Add(dataLength);
            }
            else
            {
                // Packs address type, routing and length into one byte by addition. This is only
                // correct when the fields occupy separate bits, as the masks in the constructor
                // leave them.
                cemiframe.Add((byte)(cemiMessage.AddressType + cemiMessage.RoutingCounter + dataLength));
            }

            cemiframe.AddRange(cemiMessage.APDU);

            // The checksum covers every byte added before it and is appended last.
            var checksum = KNXStandardFrame.CalculateChecksum(cemiframe.ToArray());
            cemiframe.Add(checksum);

            return cemiframe.ToArray();
        }

    }

    /// <summary>
    /// CEMI messages that will be passed around
    /// </summary>
    public class CEMIMessage 
    {
        public byte MessageCode;
        public int AdditionalInfoLength;
        public byte[] AdditionalInfo;
        public byte ControlField1;
        public byte ControlField2;
        public ushort SourceAddress;
        public ushort DestinationAddress;
        public int DataLength;
        public byte[] APDU;
        public byte[] Data;
        public byte APCI;
        public byte AddressType;
        public byte RoutingCounter;
        public byte ExtendedFrameFormat;

        /// <summary>
        /// 0x2E is the L_Data.con message code; bit 0 set marks a negative confirmation.
        /// </summary>
        public bool IsFailedConfirmation => MessageCode == (byte)CemiMessageCodes.L_Data_con && (ControlField1 & 0x01) != 0;

        public string DestinationAddressText
        {
            get
            {
                if(IsGroupAddressed)
                {
                    return AddressHelper.GroupToString(GroupAddressesType.ThreeLevel, DestinationAddress);
                }
                return AddressHelper.IndividualToString(DestinationAddress);
            }
        }

        /// <summary>
        /// Convert a CEMI message byte array to a CEMI class instance
        /// </summary>
        /// <param name="cemi">The byte array of a CEMI message</param>
        public CEMIMessage(byte[] cemi)
        {
            if (cemi == null || cemi.Length < 2)
            {
                throw new ArgumentException("CEMI message is too short.", nameof(cemi));
            }

            MessageCode = cemi[0];
            AdditionalInfoLength = cemi[1];

            // 9 bytes are the fixed header after the info: the two codes, two control fields, two
            // 2-byte addresses and the length.
            if (cemi.Length < 9 + AdditionalInfoLength)
            {
                throw new ArgumentException("CEMI message is shorter than its header.", nameof(cemi));
            }

            if (AdditionalInfoLength > 0)
            {
                AdditionalInfo = new byte[AdditionalInfoLength];
                for (int i = 0; i < AdditionalInfoLength; i++)
                {
                    AdditionalInfo[i] = cemi[2 + i];
                }
            }

            ControlField1 = cemi[2 + AdditionalInfoLength];
            ControlField2 = cemi[3 + AdditionalInfoLength];

            AddressType = (byte)(ControlField2 & 0x80);
            RoutingCounter = (byte)(ControlField2 & 0x70);
            ExtendedFrameFormat = (byte)(ControlField2 & 0x0F);

            SourceAddress = BitConverter.ToUInt16(new byte[] { cemi[5 + AdditionalInfoLength], cemi[4 + AdditionalInfoLength] }, 0);
            DestinationAddress = BitConverter.ToUInt16(new byte[] { cemi[7 + AdditionalInfoLength], cemi[6 + AdditionalInfoLength] }, 0);

            DataLength = cemi[8 + AdditionalInfoLength];
            // The APDU is DataLength + 1 bytes, because the length field does not count the TPCI
            // byte. The check guarantees the copy below stays in range.
            if (cemi.Length < 10 + AdditionalInfoLength + DataLength)
            {
                throw new ArgumentException("CEMI message is shorter than its data length.", nameof(cemi));
            }
            APDU = new byte[DataLength + 1];
            for (int i = 0; i < APDU.Length; i++)
                APDU[i] = cemi[9 + AdditionalInfoLength + i];
            if (DataLength != 0)
            {
                // With DataLength 0 there is only the TPCI byte and no APCI byte, so APCI stays 0.
                APCI = cemi[10 + AdditionalInfoLength];
            }

            Data = GetData(DataLength, APDU);
        }  

        public bool IsGroupAddressed => AddressType != 0;

        private byte[] GetData(int dataLength, byte[] apdu)
        {
            if (dataLength == 0)
            {
                return new byte[0];
            }
            else if (dataLength == 1)
            {
                // With DataLength 1 the value sits in the low 6 bits of the APCI byte. Example:
                // 0x81 gives 1.
                return new byte[] { (byte)(apdu[1] & 0b00111111) };
            }
            else if (dataLength == 2)
            {
                return new byte[] { apdu[2] };
            }

            // Longer payloads skip the TPCI and APCI bytes. Example: a 4-byte APDU gives 2 data
            // bytes.
            var temp = new byte[apdu.Length - 2];
            int counter = 0;
            for (int i = 2; i < apdu.Length; i++)
            {
                temp[counter++] = apdu[i];
            }

            return temp;
        }  

        /// <summary>
        /// Converts a byte to a long cEmi request to send to KNX Tunneling Device
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="destinationAddress"></param>
        /// <param name="data"></param>
        /// <param name="shortData"></param>
        /// <returns>KNX array for write/send to device</returns>
        public static byte[] GetCEMIMessage(KNXMessageType messageType, ushort destinationAddress, byte[] data = null, bool shortData = false)
        {
            var dataStartIndex = 11;
            var totalLength = 11;

            var realDataLength = 1;
            if (data != null && data.Length > 0)
            {
                // Counts the APCI byte. Short data packs up to 6 bits into the APCI byte, so the
                // length drops by one and the frame has no separate data byte.
                realDataLength = data.Length + 1;
                totalLength = 11 + data.Length;
                if (shortData)
                {
                    realDataLength--;
                    totalLength--;
                    dataStartIndex = 10;
                }
            }

            var message = new byte[totalLength];
            message[0] = (byte)CemiMessageCodes.L_Data_req; // CEMI MessageCode: L_Data.Req
            message[1] = 0; // AdditionalInfoLength

            // ControlField1 and 2
            var ir = realDataLength > 0x0F ? (byte)0x3C : (byte)0xBC;
            message[2] = ir; // Standard frame with no repetition on L_busy
            message[3] = 0xe0; // extended frame format -> 0, group address -> 1, hop count -> 110
            // Source address (usually ignored)
            message[4] = 0x00; // source address is always set to 0 by KNX tunnelling server
            message[5] = 0x00; // source address is always set to 0 by KNX tunnelling server

            // KNX Group address bytes
            byte[] knxAddr = BitConverter.GetBytes(destinationAddress);
            message[6] = knxAddr[1];
            message[7] = knxAddr[0];

            message[8] = (byte)realDataLength; // APDU with APCI=0 intially
            message[9] = 0; // 0x0 = A_GroupValue_Write.Req

            if (messageType == KNXMessageType.Write)
                message[10] = (byte)(message[10] + 0x80);
            else if (messageType == KNXMessageType.Response)
                message[10] = (byte)(message[10] + 0x40);

            // Value/ response data
            if (data != null)
            {
                if (shortData)
                {
                    // Short data is ORed in unmasked, so the caller must keep data[0] within 6
                    // bits or it corrupts the APCI.
                    message[10] = (byte)(message[10] | data[0]);
                }
                else
                {
                    Array.Copy(data, 0, message, dataStartIndex, data.Length);
                }
            }

            return message;
        }

        public byte[] GetBytes()
        {

            List<byte> cemiframe = new List<byte>() { MessageCode, (byte)AdditionalInfoLength};

            if (AdditionalInfoLength > 0)
            {
                cemiframe.AddRange(AdditionalInfo);
            }

            cemiframe.Add(ControlField1);
            cemiframe.Add(ControlField2);
            
            // Addresses are written high byte first, the inverse of the constructor's parsing.
            cemiframe.AddRange(BitConverter.GetBytes(SourceAddress).Reverse());
            cemiframe.AddRange(BitConverter.GetBytes(DestinationAddress).Reverse()); 
            cemiframe.Add((byte)DataLength);
            cemiframe.AddRange(APDU);

            return cemiframe.ToArray();
        }
    }
  
    /// <summary>
    /// KNX return data
    /// </summary>
    public class KNXReturnData
    {
        public string Address;
        public byte[] Data; // can be bit, bytes or string
        public KNXMessageType MessageType;

        /// <summary>
        ///  Constructor of KNXReturnData (used for automess)
        /// </summary>
        public KNXReturnData()
        {
            this.Address = "";
            // Holds one zero byte by default, so consumers never see a null payload.
            this.Data = new byte[1];
        }
    }
}
