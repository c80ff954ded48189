// Stand-in for: the WebSocket server side of an LG webOS TV (RFC 6455), used by the TV stand-in's SSAP and pointer sockets.
// What it does: answers the HTTP upgrade (Sec-WebSocket-Accept), reads masked client frames (text, continuation,
// ping, close) into whole messages and writes unmasked text frames.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LGTV.StandIn
{
    /// <summary>One accepted WebSocket connection over a stream.</summary>
    public sealed class WebSocketConnection : IDisposable
    {
        /// <summary>
        /// Reads the upgrade request and answers it, then reads client frames into whole text
        /// messages; one lock around each write keeps frames sent from different threads from
        /// interleaving.
        /// </summary>
        private readonly Stream mStream;
        private readonly object mWriteLock = new object();

        public WebSocketConnection(Stream stream)
        {
            mStream = stream;
        }

        /// <summary>The request path of the upgrade (e.g. "/" or the pointer socket's path).</summary>
        public string Path { get; private set; }

        /// <summary>Reads the upgrade request and answers it; false when it is no WebSocket request.</summary>
        public bool Accept()
        {
            string key = null;
            var requestLine = ReadLine();
            if (requestLine == null || !requestLine.StartsWith("GET "))
            {
                return false;
            }

            Path = requestLine.Split(' ')[1];
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine()))
            {
                var colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon).Trim().Equals("Sec-WebSocket-Key", StringComparison.OrdinalIgnoreCase))
                {
                    key = line.Substring(colon + 1).Trim();
                }
            }

            // Only the key is checked here; the Upgrade, Connection and Sec-WebSocket-Version
            // headers that RFC 6455 has a server check are ignored.
            if (key == null)
            {
                Write(Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\n\r\n"));
                return false;
            }

            string accept;
            using (var sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            }

            Write(Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n"));
            return true;
        }

        /// <summary>The next whole text message, or null when the connection closed.</summary>
        public string Receive()
        {
            var message = new MemoryStream();
            while (true)
            {
                var head = ReadExactly(2);
                if (head == null)
                {
                    return null;
                }

                var fin = (head[0] & 0x80) != 0;
                var opcode = head[0] & 0x0F;
                long length = head[1] & 0x7F;
                if (length == 126)
                {
                    var ext = ReadExactly(2);
                    length = (ext[0] << 8) | ext[1];
                }
                else if (length == 127)
                {
                    var ext = ReadExactly(8);
                    length = 0;
                    for (var i = 0; i < 8; i++)
                    {
                        length = (length << 8) | ext[i];
                    }
                }

                // A client always masks its frames.
                var mask = (head[1] & 0x80) != 0 ? ReadExactly(4) : null;
                var payload = ReadExactly((int)length);
                if (payload == null)
                {
                    return null;
                }

                // An unmasked client frame is accepted, whereas RFC 6455 has the server close the
                // connection.
                for (var i = 0; mask != null && i < payload.Length; i++)
                {
                    payload[i] ^= mask[i % 4];
                }

                // Binary frames (opcode 2) are appended like text and decoded as UTF-8; RFC 6455
                // keeps them distinct from text.
                switch (opcode)
                {
                    case 0x8:
                        SendFrame(0x8, new byte[0]);
                        return null;
                    case 0x9:
                        SendFrame(0xA, payload);
                        continue;
                    case 0xA:
                        continue;
                }

                message.Write(payload, 0, payload.Length);
                if (fin)
                {
                    return Encoding.UTF8.GetString(message.ToArray());
                }
            }
        }

        /// <summary>Sends one text message.</summary>
        public void Send(string text)
        {
            SendFrame(0x1, Encoding.UTF8.GetBytes(text));
        }

        private void SendFrame(int opcode, byte[] payload)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | opcode));
            if (payload.Length < 126)
            {
                frame.WriteByte((byte)payload.Length);
            }
            else if (payload.Length <= 0xFFFF)
            {
                frame.WriteByte(126);
                frame.WriteByte((byte)(payload.Length >> 8));
                frame.WriteByte((byte)payload.Length);
            }
            else
            {
                frame.WriteByte(127);
                for (var i = 7; i >= 0; i--)
                {
                    frame.WriteByte((byte)((long)payload.Length >> (8 * i)));
                }
            }

            frame.Write(payload, 0, payload.Length);
            Write(frame.ToArray());
        }

        private void Write(byte[] data)
        {
            lock (mWriteLock)
            {
                mStream.Write(data, 0, data.Length);
                mStream.Flush();
            }
        }

        private string ReadLine()
        {
            var line = new StringBuilder();
            int b;
            while ((b = mStream.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }

            return b < 0 && line.Length == 0 ? null : line.ToString();
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = mStream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return null;
                }

                read += n;
            }

            return buffer;
        }

        public void Dispose()
        {
            mStream.Dispose();
        }
    }
}
