/*
 * Wraps a description request frame: a frame header followed by one control endpoint block. It is
 * either parsed from bytes or built from an IP endpoint and a caller-chosen host protocol, and
 * GetBytes writes the summed length into the header before serializing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

public class DescriptionRequest
{
    public FrameHeader Header { get; set; }

    public HPAI ControlEndpoint { get; set; }

    public DescriptionRequest(byte[] bytes)
    {
        Header = new FrameHeader(bytes);
        // Everything from HeaderLength to the end of the buffer is handed to HPAI.
        ControlEndpoint = new HPAI(bytes.Skip(Header.HeaderLength).ToArray());
    }

    public DescriptionRequest(IPEndPoint endpoint, HostProtocol protocol)
    {
        Header = new FrameHeader();
        Header.ServiceTypeIdentifier = Services.DESCRIPTION_REQUEST;
        ControlEndpoint = new HPAI(protocol);
        ControlEndpoint.IPEndpoint = endpoint;
    }

    public byte[] GetBytes()
    {
        // The header's own size is part of the total, and TotalLength is set before the header is
        // serialized for output.
        var totalLen = Header.GetBytes().Length + ControlEndpoint.GetBytes().Length;
        Header.TotalLength = (ushort)totalLen;

        var data = new List<byte>();
        data.AddRange(Header.GetBytes());
        data.AddRange(ControlEndpoint.GetBytes());
        return data.ToArray();
    }
}
