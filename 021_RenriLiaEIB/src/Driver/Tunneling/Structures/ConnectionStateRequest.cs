using System.Net;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Structures.Common;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

/// <summary>Heartbeat of a connection: channel id, reserved byte, the client's control endpoint.</summary>
public class ConnectionStateRequest : ConnectionStructure
{
    public ConnectionStateRequest(byte[] bytes) : base(bytes)
    {
    }

    public ConnectionStateRequest(IPEndPoint endpoint, byte channelId, HostProtocol protocol)
        : base(endpoint, channelId, protocol, Services.CONNECTIONSTATE_REQUEST)
    {
    }
}
