/*
 * Carries a device configuration request: a frame header, a connection header and a CEMI
 * management payload. Parsing reads the three parts in sequence, each starting where the previous
 * one ends. The field constructor fixes the header's total length once, so GetBytes only
 * concatenates the parts.
 */
using System.Collections.Generic;
using System.Linq;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

public class DeviceConfigurationRequest
{
    public FrameHeader Header { get; set; }

    public ConnectionHeader ConnectionHeader { get; set; }

    public CemiManagement Cemi { get; set; }

    /// <summary>
    ///     PARSE TO STRUCTURE
    /// </summary>
    /// <param name="bytes"></param>
    public DeviceConfigurationRequest(byte[] bytes)
    {
        Header = new FrameHeader(bytes);
        ConnectionHeader = new ConnectionHeader(bytes.Skip((int)Header.HeaderLength).ToArray());
        // The CEMI part starts after both headers, measured by their declared lengths, and
        // receives every remaining byte of the buffer.
        Cemi = new CemiManagement(bytes.Skip(Header.HeaderLength + ConnectionHeader.StructureLength).ToArray());
    }

    /// <summary>
    ///     PARSE FROM STRUCTURE
    /// </summary>
    /// <param name="communcationChannelId"></param>
    /// <param name="sequenceCounter"></param>
    /// <param name="cemi"></param>
    public DeviceConfigurationRequest(byte communcationChannelId, byte sequenceCounter, CemiManagement cemi)
    {
        Header = new FrameHeader();
        Header.ServiceTypeIdentifier = Services.DEVICE_CONFIGURATION_REQUEST;
        ConnectionHeader = new ConnectionHeader(communcationChannelId, sequenceCounter, ErrorCodes.E_NO_ERROR);
        Cemi = cemi;

        // The total is taken from Cemi's bytes at construction, and GetBytes does not recompute
        // it. A parsed instance keeps whatever length the incoming header carried.
        Header.TotalLength = (ushort)(Header.HeaderLength + ConnectionHeader.StructureLength + Cemi.GetBytes().Length);
    }

    public byte[] GetBytes()
    {
        var data = new List<byte>();
        data.AddRange(Header.GetBytes());
        data.AddRange(ConnectionHeader.GetBytes());
        data.AddRange(Cemi.GetBytes());
        return data.ToArray();
    }
}
