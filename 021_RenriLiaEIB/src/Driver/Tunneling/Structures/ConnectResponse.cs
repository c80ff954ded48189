/*
 * Builds and parses a connect response frame made of a frame header, a channel id byte, a status
 * byte and, only when the status is no-error, a data endpoint block and a connection response data
 * block. The field constructor fills every part. The byte constructor reads the parts at offsets
 * counted from the header length. GetBytes recomputes the header's total length before it
 * serializes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

public class ConnectResponse
{
    public FrameHeader Header { get; set; }

    public byte CommunicationChannelId { get; set; }

    public ErrorCodes Status { get; set; }

    public HPAI DataEndpoint { get; set; }

    public CRD ConnectionResponseDataBlock { get; set; }

    /// <summary>
    /// knxIndividualAddress defaults to 0 and is handed straight to the CRD together with the
    /// connection type.
    /// </summary>
    public ConnectResponse(ConnectionTypes connectionType, HostProtocol hostProtocol, byte communicationChannelId,
        ErrorCodes status, IPEndPoint dataEndpoint, ushort knxIndividualAddress = 0)
    {
        Header = new FrameHeader();
        Header.ServiceTypeIdentifier = Services.CONNECT_RESPONSE;
        CommunicationChannelId = communicationChannelId;
        Status = status;
        DataEndpoint = new HPAI(hostProtocol);
        DataEndpoint.IPEndpoint = dataEndpoint;
        ConnectionResponseDataBlock = new CRD(connectionType, knxIndividualAddress);
    }

    public ConnectResponse(byte[] bytes)
    {
        Header = new FrameHeader(bytes);
        CommunicationChannelId = bytes[Header.HeaderLength]; //II
        Status = (ErrorCodes)bytes[Header.HeaderLength + 1]; //SS
        // For any status other than no-error, DataEndpoint and ConnectionResponseDataBlock stay
        // null, so the parsed frame ends after the status byte.
        if ((byte)Status == (byte)ErrorCodes.E_NO_ERROR)
        {
            // The endpoint block starts two bytes past the header, after channel id and status.
            // The CRD is read from where the endpoint ends, so it depends on the endpoint's
            // StructureLength being right.
            DataEndpoint = new HPAI(bytes.Skip(Header.HeaderLength + 2).ToArray());
            ConnectionResponseDataBlock =
                new CRD(bytes.Skip(Header.HeaderLength + 2 + DataEndpoint.StructureLength).ToArray());
        }
    }

    public byte[] GetBytes()
    {
        if ((byte)Status == (byte)ErrorCodes.E_NO_ERROR)
        {
            // The 2 counts the channel id and status bytes. For example, a 6-byte header, an
            // 8-byte endpoint and a 4-byte CRD give 20. TotalLength must be set before the
            // header's bytes are taken for output, or the encoded length would be stale.
            var totalLength = Header.GetBytes().Length + 2 + DataEndpoint.GetBytes().Length +
                              ConnectionResponseDataBlock.GetBytes().Length;
            Header.TotalLength = (ushort)totalLength;

            var data = new List<byte>();
            data.AddRange(Header.GetBytes());
            data.Add(CommunicationChannelId);
            data.Add((byte)Status);
            data.AddRange(DataEndpoint.GetBytes());
            data.AddRange(ConnectionResponseDataBlock.GetBytes());
            return data.ToArray();
        }
        else
        {
            // On an error status only the header, channel id and status are written. Any endpoint
            // or CRD that is set is left out of both the length and the output.
            var totalLength = Header.GetBytes().Length + 2;
            Header.TotalLength = (ushort)totalLength;
            var data = new List<byte>();
            data.AddRange(Header.GetBytes());
            data.Add(CommunicationChannelId);
            data.Add((byte)Status);
            return data.ToArray();
        }
    }
}
