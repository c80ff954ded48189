/*
 * Builds and parses a tunnelling ack, which is only a frame header followed by the four-byte
 * connection header carrying channel id, sequence counter and status.
 */
using System.Collections.Generic;
using System.Linq;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures
{
    /*Tunneling*/
    /// <summary>
    ///     This structure acknowledges a TUNNELLING_REQUEST
    /// </summary>
    public class TunnelingAck
    {
        public FrameHeader Header { get; set; }
        public ConnectionHeader ConnectionHeader { get; set; }

        public TunnelingAck(byte communicationChannelId, byte sequenceCounter,
            ErrorCodes error = ErrorCodes.E_NO_ERROR)
        {
            Header = new FrameHeader
            {
                ServiceTypeIdentifier = Services.TUNNELLING_ACK
            };

            ConnectionHeader = new ConnectionHeader(communicationChannelId, sequenceCounter, error);

            // The total length is set here because GetBytes writes the header without recomputing
            // it; a 6-byte header gives 6 + 4 = 10.
            Header.TotalLength = (ushort)(Header.HeaderLength + ConnectionHeader.StructureLength);
        }

        public TunnelingAck(byte[] bytes)
        {
            Header = new FrameHeader(bytes);
            // The parsed form reads only what follows the header; its TotalLength comes from the
            // received header.
            ConnectionHeader = new ConnectionHeader(bytes.Skip(Header.HeaderLength).ToArray());
        }

        public byte[] GetBytes()
        {
            var data = new List<byte>();

            data.AddRange(Header.GetBytes());
            data.AddRange(ConnectionHeader.GetBytes());

            return data.ToArray();
        }
    }
}
