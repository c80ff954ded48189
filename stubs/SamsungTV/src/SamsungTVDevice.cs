// Stand-in for: a Samsung TV on the network, reached by 009 RenriLia.SamsungTV.
// What it does: while on, listens on address:55000 for the TCP remote protocol (frames: type byte, 2-byte
// little-endian length + app string, 2-byte length + payload; an auth payload 64 00 + base64 ip/id/name is
// answered with the token 64 00 01 00 (allowed) or 64 00 00 00 (denied), a key payload 00 00 00 + base64
// key name with an ack) and on address:8001 for the websocket remote channel (ms.channel.connect when
// allowed, ms.channel.unauthorized when denied; ms.remote.control Click messages carry the key). The
// pairing prompt is answered by AllowPairing; an allowed client name is remembered. Keys change its state
// (volume, mute, KEY_POWEROFF switches it off: sockets close, listeners stop). A magic packet for its MAC
// on its Wake-on-LAN port switches it on; SSDP searches for the remote-control receiver are answered while on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace SamsungTV.StandIn
{
    /// <summary>
    /// The TV: power, volume and mute state, the keys it received and the clients it paired with.
    /// </summary>
    public sealed class SamsungTVDevice : IDisposable
    {
        public const int TcpPort = 55000;
        public const int WebSocketPort = 8001;
        public const string ServiceType = "urn:samsung.com:device:RemoteControlReceiver:1";

        private static readonly byte[] Allowed = { 0x64, 0x00, 0x01, 0x00 };
        private static readonly byte[] Denied = { 0x64, 0x00, 0x00, 0x00 };
        private static readonly byte[] KeyAck = { 0x00, 0x00, 0x00, 0x00 };

        private readonly IPAddress mAddress;
        private readonly byte[] mMac;
        private readonly object mLock = new object();
        private readonly List<string> mKeys = new List<string>();
        private readonly HashSet<string> mPaired = new HashSet<string>();
        private readonly List<TcpClient> mSessions = new List<TcpClient>();
        private TcpListener mTcp;
        private TcpListener mWebSocket;
        private UdpClient mSsdp;
        private UdpClient mWakeOnLan;

        public SamsungTVDevice(IPAddress address, string macAddress)
        {
            mAddress = address;
            mMac = Array.ConvertAll(macAddress.Split(':', '-'), x => Convert.ToByte(x, 16));
        }

        /// <summary>The answer the viewer gives to the pairing prompt of a client it does not know.</summary>
        public bool AllowPairing { get; set; } = true;

        public bool Power { get; private set; }

        public int Volume { get; private set; } = 10;

        public bool Muted { get; private set; }

        /// <summary>Magic packets for this TV's MAC received.</summary>
        public int MagicPackets { get; private set; }

        /// <summary>Where SSDP searches are answered.</summary>
        public IPEndPoint SsdpEndPoint => (IPEndPoint)mSsdp.Client.LocalEndPoint;

        /// <summary>Where magic packets are caught.</summary>
        public IPEndPoint WakeOnLanEndPoint => (IPEndPoint)mWakeOnLan.Client.LocalEndPoint;

        /// <summary>Every key received (keep-alive PINGs left out), in order.</summary>
        public string[] Keys
        {
            get
            {
                lock (mLock)
                {
                    return mKeys.ToArray();
                }
            }
        }

        /// <summary>Starts the TV switched on; SSDP and Wake-on-LAN on the given UDP ports (0: free ones).</summary>
        public void Start(int ssdpPort = 0, int wakeOnLanPort = 0)
        {
            mSsdp = new UdpClient(new IPEndPoint(mAddress, ssdpPort));
            mWakeOnLan = new UdpClient(new IPEndPoint(mAddress, wakeOnLanPort));
            new Thread(SsdpLoop) { IsBackground = true, Name = "TV SSDP" }.Start();
            new Thread(WakeOnLanLoop) { IsBackground = true, Name = "TV WOL" }.Start();
            PowerOn();
        }

        public void Dispose()
        {
            PowerOff();
            mSsdp?.Close();
            mWakeOnLan?.Close();
        }

        private void PowerOn()
        {
            lock (mLock)
            {
                if (Power)
                {
                    return;
                }

                Power = true;
                mTcp = Listen(TcpPort, ServeTcp);
                mWebSocket = Listen(WebSocketPort, ServeWebSocket);
            }
        }

        private void PowerOff()
        {
            lock (mLock)
            {
                Power = false;
                mTcp?.Stop();
                mWebSocket?.Stop();
                mTcp = mWebSocket = null;
                mSessions.ForEach(x => x.Close());
                mSessions.Clear();
            }
        }

        private TcpListener Listen(int port, Action<TcpClient> serve)
        {
            var listener = new TcpListener(mAddress, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    lock (mLock)
                    {
                        mSessions.Add(client);
                    }

                    new Thread(() => Serve(client, serve)) { IsBackground = true, Name = "TV session" }.Start();
                }
            }) { IsBackground = true, Name = "TV accept " + port }.Start();
            return listener;
        }

        private void Serve(TcpClient client, Action<TcpClient> serve)
        {
            try
            {
                serve(client);
            }
            catch (Exception)
            {
                // The session ends with its socket.
            }
            finally
            {
                lock (mLock)
                {
                    mSessions.Remove(client);
                }

                client.Close();
            }
        }

        /// <summary>The viewer's answer for <paramref name="name"/>: known clients pass, others as AllowPairing says.</summary>
        private bool Pair(string name)
        {
            lock (mLock)
            {
                if (mPaired.Contains(name) || AllowPairing)
                {
                    mPaired.Add(name);
                    return true;
                }

                return false;
            }
        }

        private void ServeTcp(TcpClient client)
        {
            var stream = client.GetStream();
            var reader = new BinaryReader(stream);
            var paired = false;
            while (true)
            {
                reader.ReadByte();
                ReadField(reader);
                var payload = ReadField(reader);
                if (payload.Length > 2 && payload[0] == 0x64 && payload[1] == 0x00)
                {
                    // Auth: ip, id and name, each base64 with a 2-byte length.
                    var fields = new BinaryReader(new MemoryStream(payload, 2, payload.Length - 2));
                    ReadField(fields);
                    ReadField(fields);
                    var name = Encoding.UTF8.GetString(Convert.FromBase64String(Encoding.ASCII.GetString(ReadField(fields))));
                    paired = Pair(name);
                    WriteTcp(stream, paired ? Allowed : Denied);
                }
                else if (payload.Length > 3 && payload[0] == 0 && payload[1] == 0 && payload[2] == 0 && paired)
                {
                    var key = ReadField(new BinaryReader(new MemoryStream(payload, 3, payload.Length - 3)));
                    WriteTcp(stream, KeyAck);
                    Press(Encoding.UTF8.GetString(Convert.FromBase64String(Encoding.ASCII.GetString(key))));
                }
            }
        }

        private static byte[] ReadField(BinaryReader reader)
        {
            int length = reader.ReadUInt16();
            var data = reader.ReadBytes(length);
            if (data.Length < length)
            {
                throw new EndOfStreamException();
            }

            return data;
        }

        private static void WriteTcp(Stream stream, byte[] token)
        {
            var frame = new MemoryStream();
            var writer = new BinaryWriter(frame);
            var app = Encoding.ASCII.GetBytes("iapp.samsung");
            writer.Write((byte)0x00);
            writer.Write((ushort)app.Length);
            writer.Write(app);
            writer.Write((ushort)token.Length);
            writer.Write(token);
            stream.Write(frame.ToArray(), 0, (int)frame.Length);
        }

        private void ServeWebSocket(TcpClient client)
        {
            var session = WebSocketSession.Accept(client);
            if (session == null || !session.Path.StartsWith("/api/v2/channels/samsung.remote.control", StringComparison.Ordinal))
            {
                return;
            }

            var query = session.Path.IndexOf("name=", StringComparison.Ordinal);
            var name = query < 0 ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(session.Path.Substring(query + 5).Split('&')[0])));
            if (!Pair(name))
            {
                session.Send("{\"event\":\"ms.channel.unauthorized\"}");
                session.Close();
                return;
            }

            session.Send(new JObject
            {
                ["event"] = "ms.channel.connect",
                ["data"] = new JObject { ["id"] = Guid.NewGuid().ToString(), ["clients"] = new JArray(new JObject { ["attributes"] = new JObject { ["name"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(name)) } }) },
            }.ToString(Newtonsoft.Json.Formatting.None));
            string message;
            while ((message = session.Receive()) != null)
            {
                var json = JObject.Parse(message);
                if ((string)json["method"] == "ms.remote.control" && (string)json["params"]?["Cmd"] == "Click")
                {
                    Press((string)json["params"]["DataOfCmd"]);
                }
            }
        }

        private void Press(string key)
        {
            if (key == "PING")
            {
                return;
            }

            lock (mLock)
            {
                mKeys.Add(key);
                switch (key)
                {
                    case "KEY_VOLUP":
                        Volume = Math.Min(100, Volume + 1);
                        break;
                    case "KEY_VOLDOWN":
                        Volume = Math.Max(0, Volume - 1);
                        break;
                    case "KEY_MUTE":
                        Muted = !Muted;
                        break;
                }
            }

            if (key == "KEY_POWEROFF")
            {
                PowerOff();
            }
        }

        private void SsdpLoop()
        {
            while (true)
            {
                UdpReceiveResult result;
                try
                {
                    result = mSsdp.ReceiveAsync().Result;
                }
                catch (Exception)
                {
                    return;
                }

                var text = Encoding.ASCII.GetString(result.Buffer);
                if (Power && text.StartsWith("M-SEARCH", StringComparison.Ordinal) && (text.Contains("ST: " + ServiceType) || text.Contains("ST: ssdp:all")))
                {
                    var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nST: " + ServiceType +
                        "\r\nUSN: uuid:" + BitConverter.ToString(mMac) + "::" + ServiceType +
                        "\r\nLOCATION: http://" + mAddress + ":7676/smp_15_\r\nSERVER: SHP, UPnP/1.0, Samsung UPnP SDK/1.0\r\n\r\n");
                    mSsdp.Send(reply, reply.Length, result.RemoteEndPoint);
                }
            }
        }

        private void WakeOnLanLoop()
        {
            while (true)
            {
                byte[] packet;
                try
                {
                    packet = mWakeOnLan.ReceiveAsync().Result.Buffer;
                }
                catch (Exception)
                {
                    return;
                }

                if (IsMagicPacket(packet))
                {
                    MagicPackets++;
                    PowerOn();
                }
            }
        }

        /// <summary>Six 0xFF bytes, then this TV's MAC sixteen times.</summary>
        private bool IsMagicPacket(byte[] packet)
        {
            if (packet.Length < 102)
            {
                return false;
            }

            for (var i = 0; i < 102; i++)
            {
                if (packet[i] != (i < 6 ? 0xFF : mMac[(i - 6) % 6]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
