using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

/// <summary>
/// The answer to a connection state or disconnect request: header, channel id and status.
/// </summary>
public class ConnectionStateResponse
{
    public FrameHeader Header { get; set; }

    public byte CommunicationChannelId { get; set; }

    public ResponseStatus Status { get; set; }

    public ConnectionStateResponse(byte[] bytes)
    {
        Header = new FrameHeader(bytes);
        CommunicationChannelId = bytes[Header.HeaderLength];
        Status = (ResponseStatus)bytes[Header.HeaderLength + 1];
    }

    /// <summary>A response of the service (CONNECTIONSTATE_RESPONSE or DISCONNECT_RESPONSE).</summary>
    public ConnectionStateResponse(Services service, byte channelId, ResponseStatus status)
    {
        Header = new FrameHeader { ServiceTypeIdentifier = service };
        CommunicationChannelId = channelId;
        Status = status;
    }

    public byte[] GetBytes()
    {
        Header.TotalLength = (ushort)(Header.HeaderLength + 2);
        var header = Header.GetBytes();
        return [.. header, CommunicationChannelId, (byte)Status];
    }
}
