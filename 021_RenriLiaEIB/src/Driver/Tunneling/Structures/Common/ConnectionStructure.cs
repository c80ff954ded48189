/*
 * Shared layout for frames made of a frame header, a channel id, a reserved byte and a control
 * endpoint HPAI. Received bytes are split at HeaderLength, and outgoing frames get their total
 * length filled in just before serialization.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures.Common
{
    public abstract class ConnectionStructure
    {
        public FrameHeader Header { get; set; }
        public byte CommunicationChannelId { get; set; }
        public byte Reserved { get; set; }
        public HPAI ControlEndpoint { get; set; }

        public ConnectionStructure(byte[] bytes)
        {
            Header = new FrameHeader(bytes);
            CommunicationChannelId = bytes[Header.HeaderLength];
            Reserved = bytes[Header.HeaderLength + 1];
            ControlEndpoint = new HPAI(bytes.Skip(Header.HeaderLength + 2).ToArray());
        }

        public ConnectionStructure(IPEndPoint endpoint, byte channelId, HostProtocol protocol, Services service)
        {
            Header = new FrameHeader
            {
                ServiceTypeIdentifier = service
            };

            // Reserved stays at its default 0 for outgoing frames.
            CommunicationChannelId = channelId;
            ControlEndpoint = new HPAI(protocol)
            {
                IPEndpoint = endpoint
            };
        }

        public byte[] GetBytes()
        {
            // Header.GetBytes is called once to size the header and again after TotalLength is
            // set, so the emitted header carries the new total; a 6-byte header and an 8-byte HPAI
            // would give 16.
            var totalLength = Header.GetBytes().Length + 2 + ControlEndpoint.GetBytes().Length;

            Header.TotalLength = (ushort)totalLength;

            var data = new List<byte>();

            data.AddRange(Header.GetBytes());
            data.Add(CommunicationChannelId);
            data.Add(Reserved);
            data.AddRange(ControlEndpoint.GetBytes());

            return data.ToArray();
        }
    }
}
