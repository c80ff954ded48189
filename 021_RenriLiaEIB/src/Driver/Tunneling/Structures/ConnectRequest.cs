/*
 * Builds and parses the KNXnet/IP connect request. The outgoing form names the same local endpoint
 * for both the control and data channels and asks for a link-layer tunnel. GetBytes serialises the
 * three structures in order behind a header whose total length it recomputes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

/// <summary>
/// Connect request: header, control endpoint, data endpoint (both the client's), and the connection
/// request information (a link layer tunnel).
/// </summary>
public class ConnectRequest
{
    public FrameHeader Header { get; set; }

    public HPAI ControlEndpoint { get; set; }

    public HPAI DataEndpoint { get; set; }

    public CRI ConnectionRequestInformation { get; set; }

    public ConnectRequest(IPEndPoint localEndpoint, HostProtocol protocol)
    {
        Header = new FrameHeader { ServiceTypeIdentifier = Services.CONNECT_REQUEST };
        ControlEndpoint = new HPAI(protocol) { IPEndpoint = localEndpoint };
        DataEndpoint = new HPAI(protocol) { IPEndpoint = localEndpoint };
        ConnectionRequestInformation = new CRI(ConnectionTypes.TUNNEL_CONNECTION, TunnelingKNXLayers.TUNNEL_LINKLAYER);
    }

    public ConnectRequest(byte[] bytes)
    {
        Header = new FrameHeader(bytes);
        // Each structure starts where the previous one ends. For example, a 6-byte header and
        // 8-byte endpoints put the request information at byte 22. Skip makes a fresh array for
        // each structure.
        ControlEndpoint = new HPAI(bytes.Skip(Header.HeaderLength).ToArray());
        DataEndpoint = new HPAI(bytes.Skip(Header.HeaderLength + ControlEndpoint.StructureLength).ToArray());
        ConnectionRequestInformation = new CRI(bytes.Skip(Header.HeaderLength + ControlEndpoint.StructureLength + DataEndpoint.StructureLength).ToArray());
    }

    public byte[] GetBytes()
    {
        var body = ControlEndpoint.GetBytes().Concat(DataEndpoint.GetBytes()).Concat(ConnectionRequestInformation.GetBytes()).ToArray();
        // The header is serialised once to measure it and again after TotalLength is set, so the
        // bytes sent carry the new length.
        Header.TotalLength = (ushort)(Header.GetBytes().Length + body.Length);
        var data = new List<byte>(Header.GetBytes());
        data.AddRange(body);
        return data.ToArray();
    }
}
