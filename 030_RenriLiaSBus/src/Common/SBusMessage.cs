/*
 * Builds and parses one Smart-Bus packet carried behind a 14-byte prefix made of four local IPv4
 * octets and ten fixed bytes. The field-based constructor stores the header fields, derives LEN
 * from Length() and composes the framed bytes at once. The buffer constructor keeps the raw bytes
 * and fills the public fields through UnpackMessage, which leaves them null or zero when the frame
 * fails its checks. Composing and parsing both run the same table-driven 16-bit CRC over
 * everything after the two start bytes, up to a trailing checksum stored high byte first. GetData
 * returns whichever byte array the constructor kept.
 */
using System;

namespace RenriLia.SBus.Common
{
    public class SBusMessage
    {
        //sBus message: startbyte(2)+LEN(1)+NetIDSource(1)+DevIDSource(1)+
        //              DeviceType(2)+OperationCode(2)+NetIDDest(1)+DevIDDest(1)+additionallData(LEN-11)+CRC(2)
        //
        // StartCode- Each packet begins with 0xAAAA
        // Length- This indicate the whole packet length i.e. Include start, length and CRC
        // Source Subnet ID- Source device address, between 0x00-0xFE(0-254)
        // Source Device ID- Source device address, between 0x00-0xFF(0-255)
        // Source Device Type- This is one En128(0x0a0d) and three bytes serial code of particular device.
        // Description Operation Code- Operation code for R/W or below 128 device name, please see following sections.
        // Target Subnet ID
        // Target Device ID
        // Command Payload- More details is following command section. 
        //

        public byte LEN, oSubnetID, oDeviceID;
        /// <summary>
        /// Two-byte fields stored high byte first. ComposePackage reads indices [0] and [1], so
        /// operationCode must hold at least two bytes.
        /// </summary>
        public byte[] oDeviceType, operationCode;
        public byte tSubnetID, tDeviceID;
        /// <summary>
        /// Payload placed after the 11 header bytes. Its length sets LEN, so it must not be null,
        /// and a payload over 244 bytes pushes LEN past 255 and makes Convert.ToByte throw
        /// OverflowException.
        /// </summary>
        public byte[] additionalContent;

        /// <summary>
        /// Static and shared by every instance. It is written at package[0..1] when composing and
        /// expected at offsets 14 and 15 of a received buffer.
        /// </summary>
        private static byte[] startCode = { 0xaa, 0xaa };
        /// <summary>
        /// Holds the last checksum computed by Pack_crc or read by UnpackMessage. ComposePackage
        /// must call Pack_crc before it copies these two bytes into the packet.
        /// </summary>
        private byte CRCH, CRCL;
        /// <summary>
        /// A 256-entry lookup table for the byte-at-a-time CRC update in Check_crc and Pack_crc. It
        /// is indexed by the previous high byte XOR the next data byte.
        /// </summary>
        uint[] CRC_TAB = {
            0x0000, 0x1021, 0x2042, 0x3063, 0x4084, 0x50a5, 0x60c6, 0x70e7,
            0x8108, 0x9129, 0xa14a, 0xb16b, 0xc18c, 0xd1ad, 0xe1ce, 0xf1ef,
            0x1231, 0x0210, 0x3273, 0x2252, 0x52b5, 0x4294, 0x72f7, 0x62d6,
            0x9339, 0x8318, 0xb37b, 0xa35a, 0xd3bd, 0xc39c, 0xf3ff, 0xe3de,
            0x2462, 0x3443, 0x0420, 0x1401, 0x64e6, 0x74c7, 0x44a4, 0x5485,
            0xa56a, 0xb54b, 0x8528, 0x9509, 0xe5ee, 0xf5cf, 0xc5ac, 0xd58d,
            0x3653, 0x2672, 0x1611, 0x0630, 0x76d7, 0x66f6, 0x5695, 0x46b4,
            0xb75b, 0xa77a, 0x9719, 0x8738, 0xf7df, 0xe7fe, 0xd79d, 0xc7bc,
            0x48c4, 0x58e5, 0x6886, 0x78a7, 0x0840, 0x1861, 0x2802, 0x3823,
            0xc9cc, 0xd9ed, 0xe98e, 0xf9af, 0x8948, 0x9969, 0xa90a, 0xb92b,
            0x5af5, 0x4ad4, 0x7ab7, 0x6a96, 0x1a71, 0x0a50, 0x3a33, 0x2a12,
            0xdbfd, 0xcbdc, 0xfbbf, 0xeb9e, 0x9b79, 0x8b58, 0xbb3b, 0xab1a,
            0x6ca6, 0x7c87, 0x4ce4, 0x5cc5, 0x2c22, 0x3c03, 0x0c60, 0x1c41,
            0xedae, 0xfd8f, 0xcdec, 0xddcd, 0xad2a, 0xbd0b, 0x8d68, 0x9d49,
            0x7e97, 0x6eb6, 0x5ed5, 0x4ef4, 0x3e13, 0x2e32, 0x1e51, 0x0e70,
            0xff9f, 0xefbe, 0xdfdd, 0xcffc, 0xbf1b, 0xaf3a, 0x9f59, 0x8f78,
            0x9188, 0x81a9, 0xb1ca, 0xa1eb, 0xd10c, 0xc12d, 0xf14e, 0xe16f,
            0x1080, 0x00a1, 0x30c2, 0x20e3, 0x5004, 0x4025, 0x7046, 0x6067,
            0x83b9, 0x9398, 0xa3fb, 0xb3da, 0xc33d, 0xd31c, 0xe37f, 0xf35e,
            0x02b1, 0x1290, 0x22f3, 0x32d2, 0x4235, 0x5214, 0x6277, 0x7256,
            0xb5ea, 0xa5cb, 0x95a8, 0x8589, 0xf56e, 0xe54f, 0xd52c, 0xc50d,
            0x34e2, 0x24c3, 0x14a0, 0x0481, 0x7466, 0x6447, 0x5424, 0x4405,
            0xa7db, 0xb7fa, 0x8799, 0x97b8, 0xe75f, 0xf77e, 0xc71d, 0xd73c,
            0x26d3, 0x36f2, 0x0691, 0x16b0, 0x6657, 0x7676, 0x4615, 0x5634,
            0xd94c, 0xc96d, 0xf90e, 0xe92f, 0x99c8, 0x89e9, 0xb98a, 0xa9ab,
            0x5844, 0x4865, 0x7806, 0x6827, 0x18c0, 0x08e1, 0x3882, 0x28a3,
            0xcb7d, 0xdb5c, 0xeb3f, 0xfb1e, 0x8bf9, 0x9bd8, 0xabbb, 0xbb9a,
            0x4a75, 0x5a54, 0x6a37, 0x7a16, 0x0af1, 0x1ad0, 0x2ab3, 0x3a92,
            0xfd2e, 0xed0f, 0xdd6c, 0xcd4d, 0xbdaa, 0xad8b, 0x9de8, 0x8dc9,
            0x7c26, 0x6c07, 0x5c64, 0x4c45, 0x3ca2, 0x2c83, 0x1ce0, 0x0cc1,
            0xef1f, 0xff3e, 0xcf5d, 0xdf7c, 0xaf9b, 0xbfba, 0x8fd9, 0x9ff8,
            0x6e17, 0x7e36, 0x4e55, 0x5e74, 0x2e93, 0x3eb2, 0x0ed1, 0x1ef0
        };

        /// <summary>
        /// The complete framed bytes, including the 14-byte prefix, that GetData returns.
        /// </summary>
        private byte[] bMessage;
        /// <summary>
        /// Dotted IPv4 text that is split into the first four prefix bytes. It is used only when
        /// composing.
        /// </summary>
        private string mLocalIP;
        
        /// <summary>
        /// Every int ID goes through Convert.ToByte, so a subnet or device ID outside 0–255 throws
        /// OverflowException instead of wrapping.
        /// </summary>
        public SBusMessage(string localIP, int oSubnetID, int oDeviceID, int oDeviceType, byte[] operationCode,
            int tSubnetID, int tDeviceID, byte[] additionalContent)
        {
            mLocalIP = localIP;
            this.oSubnetID = Convert.ToByte(oSubnetID);
            this.oDeviceID = Convert.ToByte(oDeviceID);
            // Big-endian bytes of the low 16 bits of the int; the packet carries two bytes.
            this.oDeviceType = new byte[] { (byte)(oDeviceType >> 8), (byte)oDeviceType };
            this.operationCode = operationCode;
            this.tSubnetID = Convert.ToByte(tSubnetID);
            this.tDeviceID = Convert.ToByte(tDeviceID);
            this.additionalContent = additionalContent;

            // LEN must be set before ComposePackage runs, because that method sizes the packet and
            // places the CRC from it. Example: a 4-byte payload gives LEN = 2 + 9 + 4 = 15.
            this.LEN = Convert.ToByte(this.Length());

            this.bMessage = ComposePackage();
        }

        /// <summary>
        /// The buffer is kept as bMessage even when UnpackMessage rejects it; in that case the
        /// parsed fields stay null or zero.
        /// </summary>
        public SBusMessage(byte[] buffer)
        {
            this.bMessage = buffer;
            UnpackMessage(buffer);
        }

        /// <summary>
        /// Returns the four bytes of intValue most significant first, reversing the BitConverter
        /// output on little-endian hosts.
        /// </summary>
        private byte[] intToByte(int intValue)
        {
            byte[] intBytes = BitConverter.GetBytes(intValue);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(intBytes);
            }

            return intBytes;
        }
        
        /// <summary>
        /// Result layout: bytes 0–3 hold the IP octets, bytes 4–13 hold constants, and the packet
        /// starts at offset 14. The packet is LEN + 2 bytes long because LEN counts the start code
        /// through the payload, and the two CRC bytes sit at indices LEN and LEN + 1. Example: LEN
        /// 15 gives a 17-byte packet and a 31-byte result.
        /// </summary>
        public byte[] ComposePackage()
        {
            // byte.Parse throws on a segment that is not numeric or lies outside 0–255, and fewer
            // than four segments cause an IndexOutOfRangeException.
            var ipSegs = mLocalIP.Split('.');
            byte[] package = new byte[this.LEN + 2];
            byte[] newMessage = new byte[14 + package.Length];
            newMessage[0] = byte.Parse(ipSegs[0]);
            newMessage[1] = byte.Parse(ipSegs[1]);
            newMessage[2] = byte.Parse(ipSegs[2]);
            newMessage[3] = byte.Parse(ipSegs[3]);
            newMessage[4] = 0x53;
            newMessage[5] = 0x4D;
            newMessage[6] = 0x41;
            newMessage[7] = 0x52;
            newMessage[8] = 0x54;
            newMessage[9] = 0x43;
            newMessage[10] = 0x4C;
            newMessage[11] = 0x4F;
            newMessage[12] = 0x55;
            newMessage[13] = 0x44;
            package[0] = startCode[0];
            package[1] = startCode[1];
            package[2] = this.LEN;
            package[3] = this.oSubnetID;
            package[4] = this.oDeviceID;
            package[5] = this.oDeviceType[0];
            package[6] = this.oDeviceType[1];
            package[7] = this.operationCode[0];
            package[8] = this.operationCode[1];
            package[9] = this.tSubnetID;
            package[10] = this.tDeviceID;

            for (int i = 0; i < this.additionalContent.Length; i++)
            {
                package[i + 11] = this.additionalContent[i];
            }

            // The CRC is computed while the two trailing slots are still zero. Pack_crc reads only
            // indices 2 through len - 3, so those slots do not affect the result.
            Pack_crc(package, package.Length);
            package[this.LEN] = this.CRCH;
            package[this.LEN + 1] = this.CRCL;
            Check_crc(package, package.Length);
            Buffer.BlockCopy(package, 0, newMessage, 14, package.Length);
            return newMessage;
        }

        /// <summary>
        /// Returns null, not an empty array, when no bytes were kept.
        /// </summary>
        public byte[] GetData()
        {
            if (this.bMessage != null && this.bMessage.Length != 0)
            {
                return this.bMessage;
            }

            return null;
        }

        /// <summary>
        /// Input that fails any check is ignored without an error. A caller can tell a rejected
        /// frame only by its fields still being null.
        /// </summary>
        public void UnpackMessage(byte[] package)
        {
            // 27 = 14 prefix bytes + 11 header bytes + 2 CRC bytes, which is the smallest frame
            // with an empty payload.
            if (package.Length >= 27)
            {
                //skip first 14bytes which are related to local address and character string "smartclod".
                byte[] SBusMessage = new byte[package.Length - 14];
                // A frame without the start code at offset 14 is dropped.
                if (package[14] == 0xaa && package[15] == 0xaa)
                {
                    Buffer.BlockCopy(package, 14, SBusMessage, 0, package.Length - 14);
                    // The CRC is compared against the last two bytes of the whole received array,
                    // so the packet must end exactly at the end of the buffer. The LEN checks keep
                    // the payload length non-negative and keep the reads at LEN and LEN + 1 inside
                    // the array. Example: a 31-byte buffer yields a 17-byte packet, and LEN 15
                    // passes because 15 + 2 <= 17.
                    if (Check_crc(SBusMessage, SBusMessage.Length)
                        && SBusMessage[2] >= 11
                        && SBusMessage[2] + 2 <= SBusMessage.Length)
                    {
                        this.LEN = SBusMessage[2];
                        this.oSubnetID = SBusMessage[3];
                        this.oDeviceID = SBusMessage[4];
                        this.oDeviceType = new byte[2];
                        this.oDeviceType[0] = SBusMessage[5];
                        this.oDeviceType[1] = SBusMessage[6];
                        this.operationCode = new byte[2];
                        this.operationCode[0] = SBusMessage[7];
                        this.operationCode[1] = SBusMessage[8];
                        this.tSubnetID = SBusMessage[9];
                        this.tDeviceID = SBusMessage[10];
                        // The payload is LEN - 11 bytes long. LEN 11 gives an empty array, not
                        // null.
                        this.additionalContent = new byte[this.LEN - 11];

                        for (int i = 0; i < this.LEN - 11; i++)
                        {
                            this.additionalContent[i] = SBusMessage[i + 11];
                        }

                        this.CRCH = SBusMessage[this.LEN];
                        this.CRCL = SBusMessage[this.LEN + 1];
                    }
                }
            }
        }

        /// <summary>
        /// Two start-code bytes plus nine fixed header bytes plus the payload. This is the LEN
        /// value and does not include the CRC.
        /// </summary>
        public int Length()
        {
            return 2 + 9 + this.additionalContent.Length;
        }

        /// <summary>
        /// Recomputes the CRC over ptr[2] through ptr[len - 3] and compares it with ptr[len - 2] as
        /// the high byte and ptr[len - 1] as the low byte. Each step shifts the running value left
        /// by one byte and XORs in the table entry chosen by the old high byte XOR the data byte.
        /// The ushort compound assignment drops any bits shifted past 16.
        /// </summary>
        private bool Check_crc(byte[] ptr, int len)
        {
            ushort rt = 0;
            byte t;
            for (int i = 2; i < len - 2; i++)
            {
                t = (byte)(rt >> 8);
                rt <<= 8;
                rt ^= (ushort)(CRC_TAB[t ^ ptr[i]]);
            }

            t = (byte)(rt);

            if (((ptr[len - 2] == ((rt >> 8) & 0xff)) && (ptr[len - 1] == t)))
                return(true);
            return(false);
        }
        
        /// <summary>
        /// Runs the same loop as Check_crc but stores the result in CRCH and CRCL instead of
        /// comparing it.
        /// </summary>
        private void Pack_crc(byte[] ptr, int len)
        {
            ushort rt = 0;
            byte t;
            for (int i = 2; i < len - 2; i++)
            {
                t = (byte)(rt >> 8);
                rt <<= 8;
                rt ^= (ushort)(CRC_TAB[t ^ ptr[i]]);
            }

            this.CRCH  = Convert.ToByte((rt >> 8) & 0xff);
            this.CRCL = Convert.ToByte(rt & 0xff);
        }
    }
}
