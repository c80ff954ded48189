/*
 * Builds and checks the framed byte messages sent and received over the serial link. Every 0x68
 * frame has the same layout, set out in Defines: the type byte at indices 0 and 3, the same length
 * byte L at 1 and 2, a control field at 4, L-1 body bytes from 5, a one-byte checksum at L+4 and
 * the stop byte at L+5, so L+6 bytes in all. EibSendMessage fills a 4096-byte scratch buffer and
 * sets the length bytes. CompletePeiMessage then writes the control field, checksum and stop byte,
 * and GetBytes trims the result. EibReceiveMessage checks the same layout on incoming buffers.
 */
using System;
using System.Linq;

namespace RenriLia.EIB.Driver.Serial
{
    static class EIBMessages
    {
        /// <summary>
        /// Strips the 5-byte head (type, two length bytes, type, control field) and the 2-byte tail
        /// (checksum, stop byte), so a 9-byte frame yields bytes 5 to 6. Frames shorter than 7
        /// bytes give an empty array, because Take with a count of zero or less yields nothing.
        /// </summary>
        public static byte[] GetData(byte[] ft12Frame)
        {
            return ft12Frame.Skip(5).Take(ft12Frame.Length - 5 - 2).ToArray();
        }

        /// <summary>
        /// Single-byte reply that EIBSerialPacketParser treats as a complete message whenever a
        /// buffer starts with it.
        /// </summary>
        public static byte[] peiAcknowledge = new byte[] { 229 }; //E5
        /// <summary>
        /// Fixed short frames that start with 0x10, end with the stop byte and carry no length
        /// bytes, unlike the 0x68 frames built below.
        /// </summary>
        public static byte[] InitMessage = new byte[] { 0x10, 0x40, 0x40, 0x16 };
        public static byte[] MointorMessage = new byte[] { 0xA9, 0x96, 0x18, 0x34, 0x56, 0x78, 0x0A };
        public static byte[] PingMessage = new byte[] { 0x10, 0x49, 0x49, 0x16 };
    }

    static class EibReceiveMessage
    {
        /// <summary>
        /// Returns L plus the 2-byte tail when both length bytes agree and index 3 holds the type
        /// byte, and -1 otherwise. Index 0 is not checked here, and the buffer must hold at least 4
        /// bytes. Example: L = 5 gives 7, so the whole frame is 4 + 7 = 11 bytes.
        /// </summary>
        public static long checkPeiMessageHeader(byte[] peiMessage)
        {
            if (peiMessage[Defines.EIB_FIRST_LENGTH_BYTE] == peiMessage[Defines.EIB_SECOND_LENGTH_BYTE] &&
                (Defines.EIB_TYPE_BYTE_VALUE == peiMessage[Defines.EIB_SECOND_TYPE_BYTE]))
            {
                return peiMessage[Defines.EIB_FIRST_LENGTH_BYTE] + Defines.EIB_SIZE_OF_PEI_TAIL;
            }
            return -1;
        }

        public static bool checkPeiMessageTail(byte[] peiMessage)
        {
            if (peiMessage == null || peiMessage.Length <= Defines.EIB_MESSAGE_CODE_BYTE)
                return false;

            // The checksum is the byte sum, wrapping modulo 256, of the control field and the L-1
            // bytes after it. It starts from the control field, so the loop only has to add the
            // body.
            byte Checksumme = peiMessage[Defines.EIB_CONTROL_FIELD_BYTE];

            int DataLength = peiMessage[Defines.EIB_FIRST_LENGTH_BYTE] - Defines.EIB_SIZE_OF_PEI_CONTROL_FIELD;
            // Rejects frames too short to hold the body, checksum and stop byte, so the reads
            // below stay in range; for L = 3 the array needs at least 2 + 7 = 9 bytes.
            if (DataLength < 0 || peiMessage.Length < DataLength + Defines.EIB_MESSAGE_CODE_BYTE + 2)
                return false;
            for (int ii = 0; ii < DataLength; ii++)
            {
                // accumulate the individual bytes in order to compute the checksum
                Checksumme += peiMessage[ii + Defines.EIB_MESSAGE_CODE_BYTE];
            }

            // The checksum sits right after the body, at index L+4, and the stop byte at L+5.
            if (Checksumme == peiMessage[DataLength + Defines.EIB_MESSAGE_CODE_BYTE]
                    && Defines.EIB_STOP_BYTE_VALUE == peiMessage[DataLength + Defines.EIB_MESSAGE_CODE_BYTE + 1])
            {
                return true;
            }

            return false;
        }
    }

    static class EibSendMessage
    {
        /// <summary>
        /// Wraps an internal message, whose byte 1 is the link-layer length n and whose frame bytes
        /// start at index 2, into a send frame; frameCountBit picks the control field value.
        /// </summary>
        public static byte[] GetEibMessageBytes(byte[] message, bool frameCountBit)
        {
            byte[] peiMessageBytes = new byte[4096];

            peiMessageBytes[Defines.EIB_FIRST_TYPE_BYTE] = Defines.EIB_TYPE_BYTE_VALUE;
            peiMessageBytes[Defines.EIB_SECOND_TYPE_BYTE] = Defines.EIB_TYPE_BYTE_VALUE;
            peiMessageBytes[Defines.EIB_MESSAGE_CODE_BYTE] = Defines.EIB_SENT_MESSAGE_CODE_VALUE;
            peiMessageBytes[Defines.EIB_SENT_FIRST_SOURCE_ADDRESS_BYTE] = Defines.EIB_SENT_SOURCE_ADDRESS_BYTE_VALUE;
            peiMessageBytes[Defines.EIB_SENT_FIRST_SOURCE_ADDRESS_BYTE + 1] = Defines.EIB_SENT_SOURCE_ADDRESS_BYTE_VALUE;

            int iCurrentLinkLayerFrameBytesLength = message[Defines.EIB_INTERNAL_LENGTH_BYTE];
            // The n bytes land at index 6, after the message code. Because this copy runs after
            // the source-address defaults, it overwrites index 7 when n is 2 or more and index 8
            // when n is 3 or more.
            Buffer.BlockCopy(message, Defines.EIB_SIZE_OF_INTERNAL_MESSAGE_HEADER, peiMessageBytes,
            Defines.EIB_STATUS_BYTE, iCurrentLinkLayerFrameBytesLength);

            // ConstructPeiHeader must run first, since CompletePeiMessage reads the length byte to
            // place the checksum and stop byte. For n above 253 the length byte wraps. Example: n
            // = 3 gives L = 5 and an 11-byte frame.
            ConstructPeiHeader(peiMessageBytes, message[Defines.EIB_INTERNAL_LENGTH_BYTE]);
            CompletePeiMessage(peiMessageBytes, frameCountBit);
            return GetBytes(peiMessageBytes, peiMessageBytes[Defines.EIB_FIRST_LENGTH_BYTE] + Defines.EIB_SIZE_OF_PEI_FRAME);
        }

        /// <summary>
        /// Frames a ready body: L is the body length plus one for the control field, the body goes
        /// to index 5, and the control field is always the reset-link value. Example: a 2-byte body
        /// gives L = 3, the checksum at 7, the stop byte at 8 and a 9-byte result. Bodies over 254
        /// bytes wrap the length byte.
        /// </summary>
        public static byte[] GetPeiMessageBytes(byte[] message)
        {
            byte[] peiMessageBytes = new byte[4096];

            peiMessageBytes[Defines.EIB_FIRST_TYPE_BYTE] = Defines.EIB_TYPE_BYTE_VALUE;
            peiMessageBytes[Defines.EIB_SECOND_TYPE_BYTE] = Defines.EIB_TYPE_BYTE_VALUE;
            peiMessageBytes[Defines.EIB_FIRST_LENGTH_BYTE] = (byte)(message.Length + Defines.EIB_SIZE_OF_PEI_CONTROL_FIELD);
            peiMessageBytes[Defines.EIB_SECOND_LENGTH_BYTE] = (byte)(message.Length + Defines.EIB_SIZE_OF_PEI_CONTROL_FIELD);

            int body_start = Defines.EIB_MESSAGE_CODE_BYTE;

            Buffer.BlockCopy(message, 0, peiMessageBytes, body_start, message.Length);
            CompletePeiMessage(peiMessageBytes, true);
            return GetBytes(peiMessageBytes, message.Length + Defines.EIB_SIZE_OF_PEI_FRAME + Defines.EIB_SIZE_OF_PEI_CONTROL_FIELD);
        }

        public static byte[] GetRawMessageBytes(byte[] message)
        {
            // Returns a same-length copy with no framing added.
            return GetBytes(message, message.Length);
        }

        private static void ConstructPeiHeader(byte[] message, byte linkLayerFrameLength)
        {
            //We have to copy the link layer frame length value to the first and second length bytes, but we have to increment by 2 as the length does not include the length of the first length byte nor the length of the second length byte.
            message[Defines.EIB_FIRST_LENGTH_BYTE] = message[Defines.EIB_SECOND_LENGTH_BYTE] = (byte)(linkLayerFrameLength + 2);
        }

        /// <summary>
        /// Expects the length byte at index 1 to be set already. The loop bound L + 4 is exclusive,
        /// so it sums indices 5 to L+3 on top of the control field, and the checksum lands at L+4
        /// with the stop byte at L+5, matching checkPeiMessageTail.
        /// </summary>
        private static void CompletePeiMessage(byte[] message, bool frameCountBit)
        {
            if (frameCountBit)
                message[Defines.EIB_CONTROL_FIELD_BYTE] = Defines.EIB_RESETLINK_CONTROL_FIELD;
            else
                message[Defines.EIB_CONTROL_FIELD_BYTE] = Defines.EIB_NO_RESETLINK_CONTROL_FIELD;

            byte nCheckSumme = message[Defines.EIB_CONTROL_FIELD_BYTE];

            int DataLength = message[Defines.EIB_FIRST_LENGTH_BYTE] + Defines.EIB_SIZE_OF_PEI_HEADER;

            for (int ii = Defines.EIB_MESSAGE_CODE_BYTE; ii < DataLength; ii++)
            {
                nCheckSumme += message[ii];
            }
            message[DataLength] = nCheckSumme;
            message[DataLength + 1] = Defines.EIB_STOP_BYTE_VALUE;
        }

        /// <summary>
        /// Copies the first length bytes into a new array, so the caller gets only the frame and
        /// not the 4096-byte scratch buffer.
        /// </summary>
        private static byte[] GetBytes(byte[] buffer, int length)
        {
            byte[] bytes = new byte[length];
            System.Array.Copy(buffer, 0, bytes, 0, length);
            return bytes;
        }
    }

    /// <summary>
    /// Byte offsets and values of the frame layout. The internal message has its own 2-byte header,
    /// type at 0 and length at 1. Offsets 7 and 8 are named both as timestamp bytes and as sent
    /// source-address bytes.
    /// </summary>
    static class Defines
    {
        public static int EIB_NO_OF_UNRELEVANT_LINK_LAYER_BYTES = 3;
        public static int EIB_INTERNAL_TYPE_BYTE = 0;
        public static int EIB_SIZE_OF_INTERNAL_MESSAGE_HEADER = 2;
        public static int EIB_INTERNAL_LENGTH_BYTE = 1;

        public static byte EIB_FIRST_TYPE_BYTE = 0;
        public static byte EIB_FIRST_LENGTH_BYTE = 1;
        public static byte EIB_SECOND_LENGTH_BYTE = 2;
        public static byte EIB_SECOND_TYPE_BYTE = 3;
        public static byte EIB_CONTROL_FIELD_BYTE = 4;
        public static byte EIB_MESSAGE_CODE_BYTE = 5;
        public static byte EIB_STOP_BYTE_VALUE = 0x16;
        public static byte EIB_TYPE_BYTE_VALUE = 0x68;
        public static int EIB_SIZE_OF_PEI_HEADER = 4;
        public static int EIB_SIZE_OF_PEI_TAIL = 2;
        /// <summary>
        /// Header 4 plus tail 2; a frame's total size is this plus its length byte L.
        /// </summary>
        public static int EIB_SIZE_OF_PEI_FRAME = 6;
        public static int EIB_SIZE_OF_PEI_CONTROL_FIELD = 1;
        public static byte EIB_STATUS_BYTE = 6;
        public static byte EIB_FIRST_TIMESTAMP_BYTE = 7;
        public static byte EIB_SECOND_TIMESTAMP_BYTE = 8;
        public static byte EIB_RECEIVED_MESSAGE_CODE_VALUE = 0x2B;

        public static byte EIB_SENT_APCI_BYTE = 13;
        public static byte EIB_SENT_MESSAGE_CODE_VALUE = 0x11;
        public static byte EIB_SENT_FIRST_SOURCE_ADDRESS_BYTE = 7;
        public static byte EIB_SENT_SOURCE_ADDRESS_BYTE_VALUE = 0x00;

        public const byte EIB_NO_RESETLINK_CONTROL_FIELD = 0x53;
        public const byte EIB_RESETLINK_CONTROL_FIELD = 0x73;
    }

}
