/*
 * Builds and parses a tunnelling request frame laid out as frame header, connection header and the
 * cEMI frame. Parsing splits the received bytes at the two header lengths; building sets the total
 * length in the constructor, and GetBytes writes the three parts in that order.
 */
using System.Collections.Generic;
using System.Linq;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures
{
    /*Tunneling*/
    public class TunnelingRequest
    {
        public FrameHeader Header { get; set; }
        public ConnectionHeader ConnectionHeader { get; set; }

        /// <summary>
        ///     The CEMI frame that follows the connection header.
        /// </summary>
        public byte[] CemiFrameBytes { get; set; }

        /*
         The byte string passing to the constructor will be like this
         FRAME HEADER|CONNECTION HEADER|CEMI Frame in Bytes
         */
        public TunnelingRequest(byte[] bytes)
        {
            Header = new FrameHeader(bytes);
            ConnectionHeader = new ConnectionHeader(bytes.Skip(Header.HeaderLength).ToArray());
            // The cEMI frame is all the remaining bytes, which start after the received header
            // length plus the connection header's own length byte.
            CemiFrameBytes = bytes.Skip(Header.HeaderLength + ConnectionHeader.StructureLength).ToArray();
        }

        public TunnelingRequest(byte communicationChannelId, byte sequenceCounter,
            byte[] cemiFrame)
        {
            Header = new FrameHeader
            {
                ServiceTypeIdentifier = Services.TUNNELLING_REQUEST
            };

            ConnectionHeader = new ConnectionHeader(communicationChannelId, sequenceCounter, ErrorCodes.E_NO_ERROR);
            CemiFrameBytes = cemiFrame;

            // cemiFrame must not be null; a 6-byte header with an 11-byte cEMI frame gives 6 + 4 +
            // 11 = 21. GetBytes does not recompute this value.
            Header.TotalLength = (ushort)(Header.HeaderLength + ConnectionHeader.StructureLength + CemiFrameBytes.Length);
        }

        public byte[] GetBytes()
        {
            var data = new List<byte>();

            data.AddRange(Header.GetBytes());
            data.AddRange(ConnectionHeader.GetBytes());
            data.AddRange(CemiFrameBytes);

            return data.ToArray();
        }
    }
}
