// Stand-in for: a generic serial-over-IP / text-protocol device, reached by 016 RenriLia.Basic (Basic node over
// TCP, UDP, TCP server, WebSocket or serial). What it does: listens on 127.0.0.1 (TCP and UDP on the given ports;
// a TCP client that opens with a WebSocket handshake is served WebSocket frames), can connect out to a TCP server
// (Connect) and open a pseudo-terminal whose slave path is the "serial port" (OpenPty). It records every byte it
// receives and every line (ended by CR and/or LF, kept apart per peer), answers a received line that matches one of
// its echo rules with that rule's reply, and sends a line to every peer when told to (Send).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace LineServer.StandIn
{
    /// <summary>
    /// The line server: one TCP listener and one UDP socket on the same address, plus the peers it
    /// connected to itself.
    /// </summary>
    public sealed partial class LineServer : IDisposable
    {
        private readonly TcpListener mListener;
        private readonly UdpClient mUdp;
        private readonly List<Peer> mPeers = new List<Peer>();
        private readonly List<byte> mReceived = new List<byte>();
        private readonly List<string> mLines = new List<string>();
        private readonly Dictionary<string, string> mRules = new Dictionary<string, string>();
        private readonly StringBuilder mUdpLine = new StringBuilder();
        private readonly object mLock = new object();
        private IPEndPoint mUdpPeer;
        private volatile bool mRunning;

        /// <summary>One connected stream: a TCP client (raw or WebSocket), an outgoing connection or the pty.</summary>
        private sealed class Peer
        {
            public Stream Stream;
            public bool WebSocket;
            public readonly StringBuilder Line = new StringBuilder();
        }

        /// <summary>Port 0 takes a free port (see TcpPort/UdpPort).</summary>
        public LineServer(IPAddress address, int tcpPort = 0, int udpPort = 0)
        {
            mListener = new TcpListener(address, tcpPort);
            mUdp = new UdpClient(new IPEndPoint(address, udpPort));
        }

        public int TcpPort => ((IPEndPoint)mListener.LocalEndpoint).Port;

        public int UdpPort => ((IPEndPoint)mUdp.Client.LocalEndPoint).Port;

        /// <summary>Every byte received so far, in order.</summary>
        public byte[] Received
        {
            get { lock (mLock) return mReceived.ToArray(); }
        }

        /// <summary>Every complete line received so far, without its end.</summary>
        public string[] Lines
        {
            get { lock (mLock) return mLines.ToArray(); }
        }

        /// <summary>Connected peers (TCP clients, outgoing connections, the pty).</summary>
        public int Clients
        {
            get { lock (mLock) return mPeers.Count; }
        }

        public void Start()
        {
            mListener.Start();
            mRunning = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "LineServer accept" }.Start();
            new Thread(UdpLoop) { IsBackground = true, Name = "LineServer udp" }.Start();
        }

        /// <summary>Echo rule: a received line equal to <paramref name="line"/> is answered with <paramref name="reply"/>.</summary>
        public void AddRule(string line, string reply)
        {
            lock (mLock) mRules[line] = reply;
        }

        /// <summary>Connects to a TCP server (a device that dials out) and serves it as a peer.</summary>
        public void Connect(int port)
        {
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, port);
            Serve(new Peer { Stream = client.GetStream() });
        }

        /// <summary>
        /// Sends the line to every peer and to the last UDP peer: ended by CR LF, or as one text
        /// message to a WebSocket peer.
        /// </summary>
        public void Send(string line)
        {
            var bytes = Encoding.ASCII.GetBytes(line + "\r\n");
            lock (mLock)
            {
                foreach (var peer in mPeers.ToArray())
                {
                    try
                    {
                        if (peer.WebSocket)
                            WriteFrame(peer.Stream, Encoding.ASCII.GetBytes(line));
                        else
                            peer.Stream.Write(bytes, 0, bytes.Length);
                        peer.Stream.Flush();
                    }
                    catch (Exception)
                    {
                        mPeers.Remove(peer);
                    }
                }

                if (mUdpPeer != null)
                    mUdp.Send(bytes, bytes.Length, mUdpPeer);
            }
        }

        private void AcceptLoop()
        {
            while (mRunning)
            {
                try
                {
                    Serve(new Peer { Stream = mListener.AcceptTcpClient().GetStream() });
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private void Serve(Peer peer)
        {
            lock (mLock) mPeers.Add(peer);
            new Thread(() => ReadLoop(peer)) { IsBackground = true, Name = "LineServer peer" }.Start();
        }

        private void ReadLoop(Peer peer)
        {
            var buffer = new byte[4096];
            try
            {
                int read;
                var first = peer.Stream is NetworkStream;
                while ((read = peer.Stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var data = buffer.Take(read).ToArray();
                    if (first && Encoding.ASCII.GetString(data).StartsWith("GET ", StringComparison.Ordinal))
                    {
                        AcceptWebSocket(peer, Encoding.ASCII.GetString(data));
                        while ((data = ReadFrame(peer.Stream)) != null)
                            OnReceived(data, peer.Line);
                        break;
                    }

                    OnReceived(data, peer.Line);
                    first = false;
                }
            }
            catch (Exception)
            {
            }

            lock (mLock) mPeers.Remove(peer);
            peer.Stream.Dispose();
        }

        private void UdpLoop()
        {
            while (mRunning)
            {
                try
                {
                    var peer = new IPEndPoint(IPAddress.Any, 0);
                    var data = mUdp.Receive(ref peer);
                    lock (mLock) mUdpPeer = peer;
                    OnReceived(data, mUdpLine);
                }
                catch (Exception)
                {
                    if (!mRunning)
                        return;
                }
            }
        }

        /// <summary>
        /// Records the bytes and the lines they complete in the sender's own line buffer; a rule's reply
        /// goes out before the line shows in Lines to another thread.
        /// </summary>
        private void OnReceived(byte[] data, StringBuilder pending)
        {
            lock (mLock)
            {
                mReceived.AddRange(data);
                foreach (var b in data)
                {
                    if (b == '\r' || b == '\n')
                    {
                        if (pending.Length == 0)
                            continue;
                        var line = pending.ToString();
                        pending.Clear();
                        mLines.Add(line);
                        Console.WriteLine("< " + line);
                        if (mRules.TryGetValue(line, out var reply))
                            Send(reply);
                    }
                    else
                        pending.Append((char)b);
                }
            }
        }

        /// <summary>Answers the opening handshake (RFC 6455): the key with the protocol's GUID, hashed by SHA-1.</summary>
        private static void AcceptWebSocket(Peer peer, string request)
        {
            var key = request.Split(new[] { "\r\n" }, StringSplitOptions.None)
                .First(x => x.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase)).Substring(18).Trim();
            string accept;
            using (var sha1 = SHA1.Create())
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            var response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            peer.Stream.Write(response, 0, response.Length);
            peer.WebSocket = true;
        }

        /// <summary>The payload of the next client frame (clients mask their frames); null for a close frame.</summary>
        private static byte[] ReadFrame(Stream stream)
        {
            var head = ReadExactly(stream, 2);
            if ((head[0] & 0x0F) == 8)
                return null;
            var length = head[1] & 0x7F;
            if (length == 126)
            {
                var ext = ReadExactly(stream, 2);
                length = (ext[0] << 8) | ext[1];
            }

            var mask = ReadExactly(stream, 4);
            var payload = ReadExactly(stream, length);
            for (var i = 0; i < length; i++)
                payload[i] ^= mask[i % 4];
            return payload;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var bytes = new byte[count];
            for (var done = 0; done < count;)
            {
                var read = stream.Read(bytes, done, count - done);
                if (read <= 0)
                    throw new EndOfStreamException();
                done += read;
            }

            return bytes;
        }

        /// <summary>Writes one unmasked text frame.</summary>
        private static void WriteFrame(Stream stream, byte[] payload)
        {
            var head = payload.Length < 126 ? new byte[] { 0x81, (byte)payload.Length } : new byte[] { 0x81, 126, (byte)(payload.Length >> 8), (byte)payload.Length };
            stream.Write(head, 0, head.Length);
            stream.Write(payload, 0, payload.Length);
        }

        public void Dispose()
        {
            mRunning = false;
            mListener.Stop();
            mUdp.Close();
            ClosePty();
            lock (mLock)
            {
                foreach (var peer in mPeers)
                    peer.Stream.Dispose();
                mPeers.Clear();
            }
        }
    }
}
