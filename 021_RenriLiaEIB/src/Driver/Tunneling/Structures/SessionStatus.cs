/*
 * Reads and writes the session status message, whose status code sits in the first byte after the
 * header.
 */
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

/// <summary>KNX IP Secure session status: header, status code, two reserved bytes.</summary>
public class SessionStatus
{
    public FrameHeader Header { get; set; }

    public SessionStatusCode Status { get; set; }

    public SessionStatus(byte[] bytes)
    {
        Header = new FrameHeader(bytes);
        // Only that one byte is read; the bytes after it are not checked.
        Status = (SessionStatusCode)bytes[Header.HeaderLength];
    }

    public SessionStatus(SessionStatusCode status)
    {
        Header = new FrameHeader { ServiceTypeIdentifier = Services.SESSION_STATUS };
        Status = status;
    }

    public byte[] GetBytes()
    {
        // Four body bytes follow the header, the status code and three zeros, and TotalLength
        // counts all of them.
        Header.TotalLength = (ushort)(Header.HeaderLength + 4);
        var header = Header.GetBytes();
        return [.. header, (byte)Status, 0, 0, 0];
    }
}
