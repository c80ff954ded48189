using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BOSCommon.Services.Http
{
    /// <summary>
    /// One HTTP/1.1 request read from a client's stream: request line, headers and the body
    /// (Content-Length bytes), read once; the parsed parts are kept for the handler.
    /// </summary>
    public partial class BosHttpRequest
    {
        /// <summary>Splits the header block into lines.</summary>
        protected static readonly string[] EolSplit = { "\r\n" };

        /// <summary>Splits a header line into name and value.</summary>
        protected static readonly string[] HeaderSplit = { ": " };

        /// <summary>Holds the raw header block (request line and headers, up to the empty line).</summary>
        protected byte[] HeaderBuffer = new byte[8192];

        /// <summary>Holds the body; grown when a request's body is longer.</summary>
        protected byte[] Buffer = new byte[65536];

        /// <summary>The method: GET, PUT, POST, NOTIFY...</summary>
        public string Type { get; set; }

        /// <summary>The path before the name for "/API/x/name" requests; empty otherwise.</summary>
        public string Url { get; set; }

        /// <summary>The first path segment (e.g. "pair-setup"), or the third after "/API/x/".</summary>
        public string Name { get; set; }

        /// <summary>Further path segments, or else the query values.</summary>
        public List<string> Parameters { get; } = new List<string>();

        /// <summary>Headers by lower-case name.</summary>
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        /// <summary>The Content-Length header's value (0 without one).</summary>
        public int ContentLength { get; set; }

        /// <summary>
        /// Reads the request line, headers and body from the stream (blocking); throws
        /// IOException when the client closes before the request is complete or the header
        /// block does not fit.
        /// </summary>
        public void FromStream(Stream stream)
        {
            var headerLength = 0;
            while (headerLength < 4 || HeaderBuffer[headerLength - 1] != 0x0A || HeaderBuffer[headerLength - 2] != 0x0D
                   || HeaderBuffer[headerLength - 3] != 0x0A || HeaderBuffer[headerLength - 4] != 0x0D)
            {
                if (headerLength == HeaderBuffer.Length)
                {
                    throw new IOException("The request header is too long.");
                }
                var value = stream.ReadByte();
                if (value < 0)
                {
                    throw new IOException("The client closed the connection.");
                }
                HeaderBuffer[headerLength++] = (byte)value;
            }

            ParseHeader(Encoding.ASCII.GetString(HeaderBuffer, 0, headerLength));

            if (ContentLength > Buffer.Length)
            {
                Buffer = new byte[ContentLength];
            }
            var read = 0;
            while (read < ContentLength)
            {
                var count = stream.Read(Buffer, read, ContentLength - read);
                if (count <= 0)
                {
                    throw new IOException("The client closed the connection.");
                }
                read += count;
            }
        }

        /// <summary>The body read with the request (Content-Length bytes).</summary>
        public byte[] ReadContent()
        {
            var content = new byte[ContentLength];
            System.Buffer.BlockCopy(Buffer, 0, content, 0, ContentLength);
            return content;
        }

        private void ParseHeader(string header)
        {
            var lines = header.TrimEnd('\r', '\n').Split(EolSplit, StringSplitOptions.None);
            var request = lines[0].Split(' ');
            if (request.Length < 2)
            {
                throw new IOException("Bad request line: " + lines[0]);
            }
            Type = request[0];

            var uri = new Uri("http://localhost" + request[1]);
            var segments = uri.AbsolutePath.Substring(1).Split('/');
            var callIndex = 1;
            Url = "";
            Name = segments[0];
            if (segments[0] == "API" && segments.Length > 2)
            {
                Url = segments[0] + "/" + segments[1];
                Name = segments[2];
                callIndex = 3;
            }

            if (segments.Length > callIndex)
            {
                for (var index = callIndex; index < segments.Length; index++)
                {
                    Parameters.Add(segments[index]);
                }
            }
            else
            {
                var query = System.Web.HttpUtility.ParseQueryString(uri.Query);
                foreach (string key in query.AllKeys)
                {
                    if (key != "_")
                    {
                        Parameters.Add(query[key]);
                    }
                }
            }

            for (var index = 1; index < lines.Length; index++)
            {
                var parts = lines[index].Split(HeaderSplit, 2, StringSplitOptions.None);
                if (parts.Length < 2)
                {
                    continue;
                }
                var name = parts[0].ToLowerInvariant();
                Headers[name] = parts[1];
                if (name == "content-length")
                {
                    ContentLength = int.Parse(parts[1].Trim());
                }
            }
        }
    }
}
