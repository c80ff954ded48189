// Stand-in for: the websocket server side of a Samsung TV's remote channel (RFC 6455, text frames only).
// What it does: answers the HTTP upgrade with the Sec-WebSocket-Accept hash, reads masked client frames
// (answering pings, stopping at close) and writes unmasked text frames.
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace SamsungTV.StandIn
{
    /// <summary>
    /// One websocket connection accepted on a TCP socket.
    /// </summary>
    public sealed class WebSocketSession
    {
        /// <summary>
        /// Accept must run first. It reads the upgrade request one byte at a time, so it takes no
        /// frame bytes from the stream. Receive and Send then share that stream, and mWriteLock
        /// keeps frames written by Send, Close and Receive's pong and close replies from
        /// interleaving.
        /// </summary>
        private readonly NetworkStream mStream;
        private readonly object mWriteLock = new object();

        private WebSocketSession(NetworkStream stream, string path)
        {
            mStream = stream;
            Path = path;
        }

        /// <summary>The request path with its query, e.g. /api/v2/channels/samsung.remote.control?name=Ym9z.</summary>
        public string Path { get; }

        /// <summary>Reads the upgrade request and answers it; null when it is not a websocket request.</summary>
        public static WebSocketSession Accept(TcpClient client)
        {
            var stream = client.GetStream();
            var header = new StringBuilder();
            while (!header.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                var b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }

                header.Append((char)b);
            }

            var lines = header.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            string key = null;
            foreach (var line in lines)
            {
                if (line.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase))
                {
                    key = line.Substring(18).Trim();
                }
            }

            var request = lines[0].Split(' ');
            // Only a Sec-WebSocket-Key header and a request path are required. The Upgrade,
            // Connection and Sec-WebSocket-Version headers go unchecked, though RFC 6455 has a
            // server check them.
            if (key == null || request.Length < 2)
            {
                var bad = Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\n\r\n");
                stream.Write(bad, 0, bad.Length);
                return null;
            }

            string accept;
            using (var sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            }

            var reply = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(reply, 0, reply.Length);
            return new WebSocketSession(stream, request[1]);
        }

        /// <summary>The next text message, or null when the client closed the connection.</summary>
        public string Receive()
        {
            var message = new MemoryStream();
            while (true)
            {
                var head = ReadExactly(2);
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
                    foreach (var b in ext)
                    {
                        length = (length << 8) | b;
                    }
                }

                // Unmasked client frames are taken as sent, where RFC 6455 has the server close
                // the connection on them.
                var mask = (head[1] & 0x80) != 0 ? ReadExactly(4) : null;
                var payload = ReadExactly((int)length);
                for (var i = 0; mask != null && i < payload.Length; i++)
                {
                    payload[i] ^= mask[i % 4];
                }

                switch (opcode)
                {
                    case 0x8:
                        Write(0x8, new byte[0]);
                        return null;
                    case 0x9:
                        Write(0xA, payload);
                        continue;
                    case 0xA:
                        continue;
                }

                message.Write(payload, 0, payload.Length);
                if ((head[0] & 0x80) != 0)
                {
                    return Encoding.UTF8.GetString(message.ToArray());
                }
            }
        }

        /// <summary>Sends a text message.</summary>
        public void Send(string text)
        {
            Write(0x1, Encoding.UTF8.GetBytes(text));
        }

        /// <summary>Sends a close frame.</summary>
        public void Close()
        {
            Write(0x8, new byte[0]);
        }

        private void Write(int opcode, byte[] payload)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | opcode));
            if (payload.Length < 126)
            {
                frame.WriteByte((byte)payload.Length);
            }
            else
            {
                frame.WriteByte(126);
                frame.WriteByte((byte)(payload.Length >> 8));
                frame.WriteByte((byte)payload.Length);
            }

            frame.Write(payload, 0, payload.Length);
            lock (mWriteLock)
            {
                mStream.Write(frame.ToArray(), 0, (int)frame.Length);
            }
        }

        private byte[] ReadExactly(int count)
        {
            var data = new byte[count];
            var done = 0;
            while (done < count)
            {
                var read = mStream.Read(data, done, count - done);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }

                done += read;
            }

            return data;
        }
    }
}
