/*
 * Parses one HTTP-style message from the accessory byte by byte, and builds request bytes for the
 * controller to send. Read pulls every byte through ReadByte, which turns the -1 of a closed
 * source into an exception. ReadLine builds CRLF-terminated lines from those bytes. Read takes the
 * status line and the headers first, then picks the body by Transfer-Encoding, then by
 * Content-Length, and otherwise leaves it empty. Request writes an ASCII header block and appends
 * the raw body, with Content-Length taken from the body's length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace HomeKit.Tests
{
    /// <summary>
    /// One HTTP/1.1 (or EVENT/1.0) response as a HAP accessory sends it: body by Content-Length or
    /// chunked transfer encoding, none for 204.
    /// </summary>
    public class HapResponse
    {
        public string Protocol { get; private set; }

        public int Status { get; private set; }

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public byte[] Body { get; private set; } = Array.Empty<byte>();

        public string Text => Encoding.UTF8.GetString(Body);

        /// <summary>Reads one response, byte by byte from readByte (-1 = closed).</summary>
        public static HapResponse Read(Func<int> readByte)
        {
            var response = new HapResponse();
            // The status line splits on single spaces: "EVENT/1.0 200 OK" gives protocol
            // "EVENT/1.0" and status 200, and anything after the code is ignored.
            var statusLine = ReadLine(readByte).Split(' ');
            response.Protocol = statusLine[0];
            response.Status = int.Parse(statusLine[1], CultureInfo.InvariantCulture);
            for (var line = ReadLine(readByte); line.Length > 0; line = ReadLine(readByte))
            {
                var colon = line.IndexOf(':');
                // Each header is split at its first colon and the value is trimmed; a repeated
                // name keeps its last value, and lookups ignore case.
                response.Headers[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
            }

            var body = new MemoryStream();
            // Chunked encoding wins over Content-Length; with neither header, as for a 204, the
            // body stays empty.
            if (response.Headers.TryGetValue("Transfer-Encoding", out var encoding) && encoding == "chunked")
            {
                // Chunk sizes are hex lines, so "105" means 261 bytes; the loop ends at the line
                // with size 0.
                for (var size = int.Parse(ReadLine(readByte), NumberStyles.HexNumber); size > 0; size = int.Parse(ReadLine(readByte), NumberStyles.HexNumber))
                {
                    for (var i = 0; i < size; i++)
                    {
                        body.WriteByte(ReadByte(readByte));
                    }
                    // The CRLF after each chunk's data reads as an empty line.
                    if (ReadLine(readByte).Length != 0)
                    {
                        throw new InvalidDataException("Chunk not followed by CRLF.");
                    }
                }
                // Consumes the empty line after the last chunk, so the next Read starts at the
                // next message's status line.
                ReadLine(readByte);
            }
            else if (response.Headers.TryGetValue("Content-Length", out var length))
            {
                for (var i = 0; i < int.Parse(length, CultureInfo.InvariantCulture); i++)
                {
                    body.WriteByte(ReadByte(readByte));
                }
            }
            response.Body = body.ToArray();
            return response;
        }

        /// <summary>A request with a body (Content-Length) or without.</summary>
        public static byte[] Request(string method, string path, string contentType = null, byte[] body = null)
        {
            var header = new StringBuilder();
            header.Append(method).Append(' ').Append(path).Append(" HTTP/1.1\r\nHost: bridge._hap._tcp.local\r\n");
            if (body != null)
            {
                // Content-Type and Content-Length are written only when there is a body; a
                // bodiless request carries neither.
                header.Append("Content-Type: ").Append(contentType).Append("\r\nContent-Length: ").Append(body.Length).Append("\r\n");
            }
            header.Append("\r\n");
            var bytes = new MemoryStream();
            var headerBytes = Encoding.ASCII.GetBytes(header.ToString());
            bytes.Write(headerBytes, 0, headerBytes.Length);
            if (body != null)
            {
                bytes.Write(body, 0, body.Length);
            }
            return bytes.ToArray();
        }

        private static string ReadLine(Func<int> readByte)
        {
            var line = new StringBuilder();
            while (true)
            {
                var value = ReadByte(readByte);
                // Only CR followed by LF ends a line, and a lone LF is kept; each byte maps
                // straight to one char, and the CR is dropped from the returned text.
                if (value == '\n' && line.Length > 0 && line[line.Length - 1] == '\r')
                {
                    return line.ToString(0, line.Length - 1);
                }
                line.Append((char)value);
            }
        }

        private static byte ReadByte(Func<int> readByte)
        {
            var value = readByte();
            // Throwing here keeps ReadLine and the body loops from spinning forever on a closed
            // source.
            if (value < 0)
            {
                throw new EndOfStreamException("The accessory closed the connection.");
            }
            return (byte)value;
        }
    }
}
