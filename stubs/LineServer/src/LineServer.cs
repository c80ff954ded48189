// Stand-in for: a generic serial-over-IP / text-protocol device, reached by 016 RenriLia.Basic (Basic node over
// TCP or UDP). What it does: listens on 127.0.0.1 (TCP and UDP on the given ports), records every byte it receives
// and every line (ended by CR and/or LF), answers a received line that matches one of its echo rules with that
// rule's reply, and sends a line to every TCP client and to the last UDP peer when told to (Send).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LineServer.StandIn
{
    /// <summary>
    /// The line server: one TCP listener and one UDP socket on the same address.
    /// </summary>
    public sealed class LineServer : IDisposable
    {
        private readonly TcpListener mListener;
        private readonly UdpClient mUdp;
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private readonly List<byte> mReceived = new List<byte>();
        private readonly List<string> mLines = new List<string>();
        private readonly Dictionary<string, string> mRules = new Dictionary<string, string>();
        private readonly StringBuilder mUdpLine = new StringBuilder();
        private readonly object mLock = new object();
        private IPEndPoint mUdpPeer;
        private volatile bool mRunning;

        /// <summary>Port 0 takes a free port (see TcpPort/UdpPort).</summary>
        public LineServer(IPAddress address, int tcpPort = 0, int udpPort = 0)
        {
            mListener = new TcpListener(address, tcpPort);
            mUdp = new UdpClient(new IPEndPoint(address, udpPort));
        }

        public int TcpPort => ((IPEndPoint)mListener.LocalEndpoint).Port;

        public int UdpPort => ((IPEndPoint)mUdp.Client.LocalEndPoint).Port;

        /// <summary>Every byte received so far (TCP and UDP), in order.</summary>
        public byte[] Received
        {
            get { lock (mLock) return mReceived.ToArray(); }
        }

        /// <summary>Every complete line received so far, without its end.</summary>
        public string[] Lines
        {
            get { lock (mLock) return mLines.ToArray(); }
        }

        public int Clients
        {
            get { lock (mLock) return mClients.Count; }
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

        /// <summary>Sends the line, ended by CR LF, to every TCP client and to the last UDP peer.</summary>
        public void Send(string line)
        {
            var bytes = Encoding.ASCII.GetBytes(line + "\r\n");
            lock (mLock)
            {
                foreach (var client in mClients.ToArray())
                {
                    try
                    {
                        client.GetStream().Write(bytes, 0, bytes.Length);
                    }
                    catch (Exception)
                    {
                        mClients.Remove(client);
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
                    var client = mListener.AcceptTcpClient();
                    lock (mLock) mClients.Add(client);
                    new Thread(() => ReadLoop(client)) { IsBackground = true, Name = "LineServer client" }.Start();
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private void ReadLoop(TcpClient client)
        {
            var buffer = new byte[4096];
            var line = new StringBuilder();
            try
            {
                var stream = client.GetStream();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    OnReceived(buffer.Take(read).ToArray(), line);
            }
            catch (Exception)
            {
            }

            lock (mLock) mClients.Remove(client);
            client.Close();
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

        /// <summary>Records the bytes and the lines they complete in the sender's own line buffer.</summary>
        private void OnReceived(byte[] data, StringBuilder pending)
        {
            var replies = new List<string>();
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
                            replies.Add(reply);
                    }
                    else
                        pending.Append((char)b);
                }
            }

            foreach (var reply in replies)
                Send(reply);
        }

        public void Dispose()
        {
            mRunning = false;
            mListener.Stop();
            mUdp.Close();
            lock (mLock)
            {
                foreach (var client in mClients)
                    client.Close();
                mClients.Clear();
            }
        }
    }
}
