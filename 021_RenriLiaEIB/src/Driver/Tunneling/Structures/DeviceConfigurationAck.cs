/*
 * Builds a device configuration acknowledgement: a frame header followed by a connection header
 * carrying channel id, sequence counter and status, with status defaulting to no-error. The total
 * length is fixed in the constructor, so GetBytes only concatenates.
 */
using System.Collections.Generic;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

public class DeviceConfigurationAck
{
    public FrameHeader Header { get; set; }

    public ConnectionHeader ConnectionHeader { get; set; }

    public DeviceConfigurationAck(byte communicationChannelId, byte sequenceCounter,
        ErrorCodes status = ErrorCodes.E_NO_ERROR)
    {
        Header = new FrameHeader();
        Header.ServiceTypeIdentifier = Services.DEVICE_CONFIGURATION_ACK;
        ConnectionHeader = new ConnectionHeader(communicationChannelId, sequenceCounter, status);
        // The length comes from HeaderLength plus the connection header's StructureLength and is
        // not recomputed later.
        Header.TotalLength = (ushort)(Header.HeaderLength + ConnectionHeader.StructureLength);
    }

    public byte[] GetBytes()
    {
        var data = new List<byte>();
        data.AddRange(Header.GetBytes());
        data.AddRange(ConnectionHeader.GetBytes());
        return data.ToArray();
    }
}
