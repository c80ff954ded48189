/*
 * Builds a byte frame for the serial EIB/KNX driver from a message type, a group address string of
 * the form "a/b/c" and a data buffer. getEIBMessage asks setInstructionFromMessage to fill an
 * Instruction with the group address, APCI byte, user data, length fields and checksum. It then
 * lays those fields out in a shared 128-byte scratch buffer and returns a copy trimmed to the
 * frame length. The scratch buffer and its length field are instance state that every call
 * overwrites.
 */
using System;

namespace RenriLia.EIB.Driver.Serial
{
    public class WriteParser
    {
        /// <summary>
        /// Holds the fields of one telegram, with accessors that split packed bytes into their bit
        /// fields. The checksum has to be computed after every other field is set.
        /// </summary>
        public class Instruction
        {
            public enum InstructionType
            {
                native = 0,
                user = 1
            }

            public enum ToDo
            {
                read = 0,
                answer = 1,
                write = 2,
                subscribe = 3,
                unsubscribe = 4,
                unknown = 5
            }

            private byte instructionType;           // 1 byte
            private byte totalLength;               // 1 byte

            /// <summary>
            /// Defaults to 0xFC, and getEIBMessage copies it unchanged into byte 2 of the output.
            /// </summary>
            private byte controlField = 0xFC;       // 1 byte

            private ushort sourceAddress;           // 2 bytes

            private ushort groupAddress;           // 2 bytes

            /// <summary>
            /// The high nibble is fixed at 0xE when set through setRoutingCounterLengthByLength,
            /// and the low nibble holds the user data length plus one.
            /// </summary>
            private byte routingCounterLength;      // 1 byte

            private byte transportControlFieldAPCI; // 1 byte

            private byte apciShortUserData;         // 1 byte
            private byte[] userData = new byte[14];         // 14 byte max
            private byte checkSum;                  // 1 byte

            internal void setInstructionType(InstructionType type)
            {
                this.instructionType = (byte)type;
            }

            internal InstructionType getInstructionType()
            {
                return (InstructionType)this.instructionType;
            }

            internal void setTotalLength(byte tLength)
            {
                this.totalLength = tLength;
            }

            internal byte getTotalLength()
            {
                return this.totalLength;
            }

            internal void setControlField(byte cField)
            {
                this.controlField = cField;
            }

            internal byte getControlField()
            {
                return this.controlField;
            }

            internal void setSourceAddress(ushort srAddr)
            {
                this.sourceAddress = srAddr;
            }

            internal ushort getSourceAddress()
            {
                return this.sourceAddress;
            }

            internal void setGroupAddress(ushort grAddr)
            {
                this.groupAddress = grAddr;
            }

            internal ushort getGroupAddress()
            {
                return this.groupAddress;
            }

            internal void setRoutingCounterLength(byte rcl)
            {
                this.routingCounterLength = rcl;
            }

            internal void setRoutingCounterLengthByLength(byte length)
            {
                // For example, a length of 1 gives 0xE1. Only lengths up to 15 keep the fixed 0xE
                // high nibble intact.
                this.routingCounterLength = (byte)(0xE0 + length);
            }

            internal byte getRoutingCounterLength()
            {
                return this.routingCounterLength;
            }

            internal byte getRoutingCounterLengthOnlyLength()
            {
                // Masks off the high nibble, so 0xE3 yields 3: the APCI byte plus two bytes of
                // user data.
                return (byte)(this.routingCounterLength & 0x0F);
            }


            internal void setTransportControlFieldAPCI(byte trCtrlField)
            {
                this.transportControlFieldAPCI = trCtrlField;
            }

            internal byte getTransportControlFieldAPCI()
            {
                return this.transportControlFieldAPCI;
            }

            internal void setAPCIShortUserData(byte apciShortUData)
            {
                this.apciShortUserData = apciShortUData;
            }

            internal byte getAPCIShortUserData()
            {
                return this.apciShortUserData;
            }

            internal ToDo getAPCIShortUserDataToDo()
            {
                // The top two bits give the message kind, so 0x81 yields 2 (write). Only values 0
                // to 3 can come out of this shift.
                return (ToDo)(apciShortUserData >> 6);
            }

            internal byte getAPCIShortUserDataOnlyShortUserData()
            {
                // The low six bits carry a small value packed into the APCI byte when there is no
                // separate user data; 0x81 yields 1.
                return (byte)(this.apciShortUserData & 0x3F);
            }

            internal bool isShortUserData()
            {
                // A length nibble of 1 means only the APCI byte is present, with any value packed
                // into its low six bits.
                if (this.getRoutingCounterLengthOnlyLength() == 1)
                {
                    return true;
                }
                return false;
            }

            internal byte[] getUserData()
            {
                return this.userData;
            }

            private byte getCheckSum()
            {
                return this.checkSum;
            }

            internal void setCheckSum(byte cksum)
            {
                this.checkSum = cksum;
            }

            /// <summary>
            /// XORs the first length bytes of the buffer, so the order of bytes and of calls does
            /// not change the result.
            /// </summary>
            private byte calculateCheckSumForBuffer(byte[] buffer, uint length)
            {
                byte sum = 0;
                for (int c1 = 0; c1 < length; c1++)
                {
                    sum ^= buffer[c1];
                }
                return sum;
            }

            internal byte calculateCheckSum()
            {
                // XORs every header byte, then the user data bytes, and finally inverts the
                // result. Both address fields go through BitConverter, so their bytes come in
                // machine order, but XOR makes that order irrelevant here.
                byte sum = 0;
                sum ^= calculateCheckSumForBuffer(new byte[] { this.getControlField() }, 1);
                ushort sad = this.getSourceAddress();
                sum ^= calculateCheckSumForBuffer(BitConverter.GetBytes(sad), 2);
                ushort gad = this.getGroupAddress();
                sum ^= calculateCheckSumForBuffer(BitConverter.GetBytes(gad), 2);
                sum ^= calculateCheckSumForBuffer(new byte[] { this.getRoutingCounterLength() }, 1);
                sum ^= calculateCheckSumForBuffer(new byte[] { this.getTransportControlFieldAPCI() }, 1);
                sum ^= calculateCheckSumForBuffer(new byte[] { this.getAPCIShortUserData() }, 1);
                if (!this.isShortUserData())
                {
                    if (this.getUserData().Length > 0)
                    {
                        // Covers only the length nibble minus one bytes of the 14-byte array, so
                        // leftover bytes from earlier copies are not counted.
                        sum ^= calculateCheckSumForBuffer(this.getUserData(), (uint)(this.getRoutingCounterLengthOnlyLength() - 1));
                    }
                }
                return (byte)~sum;
            }

            internal bool isCheckSumOK()
            {
                byte calculatedChecksum = this.calculateCheckSum();
                if (this.getCheckSum() != calculatedChecksum)
                {
                    return false;
                }
                return true;
            }

            internal bool setUserData(byte[] data, int length)
            {
                // Overwrites the first length bytes of the fixed 14-byte array. A length above 14,
                // or above data.Length, makes BlockCopy throw.
                Buffer.BlockCopy(data, 0, this.userData, 0, length);
                return true;
            }
        }
        ushort swap(ushort toSwap)
        {
            // Exchanges the two bytes of the value by using BitConverter both to split and to
            // rejoin them, so it reverses byte order on any platform; for example, 0x0A03 becomes
            // 0x030A.
            byte[] b = BitConverter.GetBytes(toSwap);
            byte[] c = BitConverter.GetBytes(toSwap);
            c[0] = b[1];
            c[1] = b[0];
            return BitConverter.ToUInt16(c, 0);
        }

        private ushort getGroupAddress(string gadStr)
        {
            // Fewer than three parts throw IndexOutOfRangeException, and a non-numeric part makes
            // ushort.Parse throw.
            string[] parts = gadStr.Split('/');
            ushort part1 = ushort.Parse(parts[0]);  // 1 Byte
            ushort part2 = ushort.Parse(parts[1]);  // 1 Byte
            ushort part3 = ushort.Parse(parts[2]);  // 2 Byte

            // Out-of-range parts, or a middle group whose bits would overlap or be masked away,
            // are rejected with an exception.
            if (part1 > 31 || part3 > 2047 || part2 > 7 || (part2 > 0 && part3 > 255))
            {
                throw new ArgumentOutOfRangeException("gadStr");
            }

            // For "1/2/3": part23 = 3 + (2 << 8) = 0x0203, and OR-ing 1 << 11 = 0x0800 gives
            // 0x0A03.
            ushort part23 = (ushort)(part3 + (part2 << 8));
            ushort result = (ushort)((part23 & 0x7FF) | ((part1 << 11)));
            // The swap makes BitConverter.GetBytes emit the high byte first on a little-endian
            // machine, so 0x0A03 is written as 0x0A then 0x03.
            return this.swap(result);
        }

        private Instruction setInstructionFromMessage(Common.KNXMessageType mType, string mAddress, byte[] mData, int length)
        {
            Instruction i = new Instruction();
            byte messageTypCode = 0x00;
            // Any type other than Read, Write or Answer is coded as unknown.
            if (mType == Common.KNXMessageType.Read)
            {
                messageTypCode = (byte)Instruction.ToDo.read;
            }
            else if (mType == Common.KNXMessageType.Write)
            {
                messageTypCode = (byte)Instruction.ToDo.write;
            }
            else if (mType == Common.KNXMessageType.Answer)
            {
                messageTypCode = (byte)Instruction.ToDo.answer;
            }
            else
            {
                messageTypCode = (byte)Instruction.ToDo.unknown;
            }
            i.setInstructionType(Instruction.InstructionType.native);
            i.setGroupAddress(this.getGroupAddress(mAddress));
            // With separate data, the APCI byte carries only the message kind in its top two bits,
            // and the data goes to the user data array.
            if (length > 0)
            {
                i.setAPCIShortUserData((byte)(messageTypCode << 6));
                i.setUserData(mData, length);
            }
            else
            {
                // With no separate data, mData[0] is added into the low six bits. For a write (2)
                // with mData[0] = 1, this gives 0x80 + 1 = 0x81. mData must still hold at least
                // one byte here.
                i.setAPCIShortUserData((byte)((messageTypCode << 6) + mData[0]));
            }
            i.setRoutingCounterLengthByLength((byte)(length + 1));  // RouterCountLength is Length of UserData + 1 // UserDataLengthOnly + 1
            // For a 2-byte payload, the total length is 11. getEIBMessage later lowers the emitted
            // value by one.
            i.setTotalLength((byte)(9 + length));   // UserDataLength + 9
            // Every field that feeds the checksum is already set at this point, and the source
            // address keeps its default value.
            byte checksum = i.calculateCheckSum();
            i.setCheckSum(checksum);
            return i;
        }

        /// <summary>
        /// This scratch buffer is reused by every call. Only the bytes up to outputMessageLength
        /// are meaningful for the current message.
        /// </summary>
        private byte[] outputMessage = new byte[128];
        private UInt32 outputMessageLength;

        public byte[] getEIBMessage(Common.KNXMessageType type, string address, byte[] data, int length)
        {
            Instruction i = this.setInstructionFromMessage(type, address, data, length);
            // Bytes 0 to 2 are the instruction type, the total length and the control field. If
            // the type were not native, only these three bytes would be returned.
            outputMessage[0] = (byte)i.getInstructionType();
            outputMessage[1] = i.getTotalLength();
            outputMessage[2] = i.getControlField();
            outputMessageLength = 3;
            if (outputMessage[0] == (byte)Instruction.InstructionType.native)
            {
                // The emitted length is one less than the stored total length, so an empty payload
                // gives 8.
                outputMessage[1]--;
                // Bytes 3 and 4 hold the source address and are written as zero.
                outputMessage[3] = outputMessage[4] = 0x00;
                Buffer.BlockCopy(BitConverter.GetBytes(i.getGroupAddress()), 0, outputMessage, 5, 2);
                outputMessage[7] = i.getRoutingCounterLength();
                // Byte 8 is written as zero and is not taken from the instruction's transport
                // control field.
                outputMessage[8] = 0x00;
                outputMessage[9] = i.getAPCIShortUserData();
                byte payloadLength = i.getRoutingCounterLengthOnlyLength();
                if (payloadLength > 1)
                {
                    // User data starts at byte 10, right after the APCI byte at byte 9.
                    Buffer.BlockCopy(i.getUserData(), 0, this.outputMessage, 10, payloadLength - 1);
                }
                // For a 2-byte payload, the length nibble is 3, so the frame is 9 + 1 + 3 − 1 = 12
                // bytes, at indices 0 to 11.
                outputMessageLength = (uint)(9 + 1 + payloadLength - 1);
            }
            byte[] message = new byte[outputMessageLength];
            // The frame is copied into a new array, so later calls that overwrite the scratch
            // buffer do not change an array already returned.
            Buffer.BlockCopy(outputMessage, 0, message, 0, (int)outputMessageLength);
            return message;
        }
    }
}
