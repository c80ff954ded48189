/*
 * Models a search request frame: a frame header and one control endpoint block. It can be parsed
 * from bytes or built from an IP endpoint. GetBytes writes the summed length of both parts into
 * the header before serializing them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

public class SearchRequest
{
    public FrameHeader Header { get; set; }

    public HPAI ControlEndpoint { get; set; }

    /// <summary>
    ///     PARSE TO STRUCTURE
    /// </summary>
    /// <param name="bytes"></param>
    public SearchRequest(byte[] bytes)
    {
        Header = new FrameHeader(bytes);
        // The control endpoint block is read from the bytes that follow the header.
        ControlEndpoint = new HPAI(bytes.Skip(Header.HeaderLength).ToArray());
    }

    /// <summary>
    ///     PARSE FROM STRUCTURE
    /// </summary>
    public SearchRequest(IPEndPoint endpoint)
    {
        Header = new FrameHeader();
        Header.ServiceTypeIdentifier = Services.SEARCH_REQUEST;
        // The host protocol here is fixed to IPv4 UDP, whereas DescriptionRequest lets the caller
        // choose it.
        ControlEndpoint = new HPAI(HostProtocol.IPV4_UDP);
        ControlEndpoint.IPEndpoint = endpoint;
    }

    public byte[] GetBytes()
    {
        // The total counts the header itself plus the endpoint block, and it is set before the
        // header bytes are emitted.
        var totalLen = Header.GetBytes().Length + ControlEndpoint.GetBytes().Length;
        Header.TotalLength = (ushort)totalLen;

        var data = new List<byte>();
        data.AddRange(Header.GetBytes());
        data.AddRange(ControlEndpoint.GetBytes());
        return data.ToArray();
    }
}
