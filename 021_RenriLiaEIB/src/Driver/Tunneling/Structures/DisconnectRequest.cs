using System.Net;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Structures.Common;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

/// <summary>Closes a connection: channel id, reserved byte, the sender's control endpoint.</summary>
public class DisconnectRequest : ConnectionStructure
{
    public DisconnectRequest(byte[] bytes) : base(bytes)
    {
    }

    public DisconnectRequest(IPEndPoint endpoint, byte channelId, HostProtocol protocol)
        : base(endpoint, channelId, protocol, Services.DISCONNECT_REQUEST)
    {
    }
}
