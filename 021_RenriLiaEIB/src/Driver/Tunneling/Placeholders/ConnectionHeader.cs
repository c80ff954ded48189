/*
 * Holds the four-byte connection header that follows the frame header in tunnelling frames:
 * structure length, channel id, sequence counter and status. One constructor builds it for
 * sending, the other reads it from received bytes, and GetBytes writes the same fields back in the
 * same order.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using RenriLia.EIB.Driver.Tunneling.Enums;

namespace RenriLia.EIB.Driver.Tunneling.Placeholders
{
    public class ConnectionHeader
    {
        public byte StructureLength { get; set; }
        public byte CommunicationChannelId { get; set; }
        public byte SequenceCounter { get; set; }
        public ErrorCodes Status { get; set; }

        public ConnectionHeader(byte communicationChannelId, byte sequenceCounter, ErrorCodes status)
        {
            // Fixed at 4 because GetBytes always emits exactly four bytes.
            StructureLength = 4;
            CommunicationChannelId = communicationChannelId;
            SequenceCounter = sequenceCounter;
            Status = status;
        }

        /// <summary>
        /// The status byte is read from the fourth byte when parsing.
        /// </summary>
        public ConnectionHeader(byte[] data)
        {
            // Needs at least four bytes at the start of data; a shorter array throws
            // IndexOutOfRangeException.
            StructureLength = data[0];
            CommunicationChannelId = data[1];
            SequenceCounter = data[2];
            Status = (ErrorCodes)data[3];
        }

        public byte[] GetBytes()
        {
            const int length = 4;
            var result = new List<byte>(length);
            CollectionsMarshal.SetCount(result, length);
            var resultSpan = CollectionsMarshal.AsSpan(result);

            var index = 0;

            // StructureLength is written as stored, so a parsed header is sent back with the
            // length byte it was received with.
            resultSpan[index] = StructureLength;
            index++;
            resultSpan[index] = CommunicationChannelId;
            index++;
            resultSpan[index] = SequenceCounter;
            index++;
            resultSpan[index] = (byte)Status;
            index++;

            return result.ToArray();
        }
    }
}
