// Stand-in for: an LG webOS TV, reached by 025 RenriLia.LGTV.
// What it does: serves SSAP (JSON over WebSocket) on address:3000. A "register" without a key it issued shows the
// pairing prompt ({"pairingType":"PROMPT"}), then either issues a client key ("registered") or refuses
// ("403 User denied access"), as AcceptPairing says; a known key registers at once. Registered clients get and set
// volume, mute, input and channel (kept here; getVolume/getMute subscribers get the changes pushed), launch apps,
// show toasts, ask for the pointer socket (a second WebSocket taking "type:button\nname:UP\n\n" lines) and turn
// the TV off, which closes the sockets until a Wake-on-LAN magic packet with its MAC arrives on its UDP port. It
// answers SSDP searches for the second-screen service on another UDP port. Replies are compact JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LGTV.StandIn
{
    /// <summary>The TV stand-in: SSAP server, pointer sockets, Wake-on-LAN and SSDP on one loopback address.</summary>
    public sealed class LGTVDevice : IDisposable
    {
        private const string ServiceType = "urn:lge-com:service:webos-second-screen:1";

        private static readonly string[] InputIds = { "HDMI_1", "HDMI_2", "HDMI_3", "AV_1" };

        private static readonly string[][] ChannelTable =
        {
            new[] { "1_1_1_0_0_1010_0", "1", "One" },
            new[] { "1_1_2_0_0_1020_0", "2", "Two" },
            new[] { "1_1_3_0_0_1030_0", "3", "Three" },
        };

        private readonly IPAddress mAddress;
        private readonly int mPort;
        private readonly byte[] mMac;
        private readonly object mLock = new object();
        private readonly List<Session> mSessions = new List<Session>();
        private readonly HashSet<string> mClientKeys = new HashSet<string>();
        private readonly HashSet<string> mPointerPaths = new HashSet<string>();
        private readonly List<string> mButtons = new List<string>();
        private readonly List<string> mToasts = new List<string>();
        private readonly List<string> mLaunched = new List<string>();
        private readonly UdpClient mWakeOnLan;
        private readonly UdpClient mSsdp;
        private TcpListener mListener;
        private volatile bool mDisposed;

        public LGTVDevice(IPAddress address, string macAddress, int port = 3000, int wakeOnLanPort = 0, int ssdpPort = 0)
        {
            mAddress = address;
            mPort = port;
            mMac = macAddress.Split(':', '-').Select(x => Convert.ToByte(x, 16)).ToArray();
            // Magic packets count only when they arrive as UDP on this one bound port. Real
            // Wake-on-LAN hardware spots the magic pattern in any frame that reaches it, whatever
            // the port.
            mWakeOnLan = new UdpClient(new IPEndPoint(address, wakeOnLanPort));
            mSsdp = new UdpClient(new IPEndPoint(address, ssdpPort));
        }

        /// <summary>True: the pairing prompt is accepted on the TV; false: refused.</summary>
        public bool AcceptPairing { get; set; } = true;

        public bool Power { get; private set; } = true;

        public int Volume { get; private set; } = 10;

        public bool Muted { get; private set; }

        public string Input { get; private set; } = InputIds[0];

        public string ChannelId { get; private set; } = ChannelTable[0][0];

        /// <summary>How often the pairing prompt was shown.</summary>
        public int Prompts { get; private set; }

        /// <summary>Magic packets with this TV's MAC received.</summary>
        public int MagicPackets { get; private set; }

        public int WakeOnLanPort => ((IPEndPoint)mWakeOnLan.Client.LocalEndPoint).Port;

        public int SsdpPort => ((IPEndPoint)mSsdp.Client.LocalEndPoint).Port;

        public string[] Buttons => Copy(mButtons);

        public string[] Toasts => Copy(mToasts);

        /// <summary>"appId target-or-params" of every app launched.</summary>
        public string[] Launched => Copy(mLaunched);

        /// <summary>Raised with a line for everything the TV is sent.</summary>
        public event Action<string> Log;

        public void Start()
        {
            StartListener();
            new Thread(WakeOnLanLoop) { IsBackground = true, Name = "LGTV WOL" }.Start();
            new Thread(SsdpLoop) { IsBackground = true, Name = "LGTV SSDP" }.Start();
        }

        private void StartListener()
        {
            var listener = new TcpListener(mAddress, mPort);
            listener.Start();
            mListener = listener;
            new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = "LGTV accept" }.Start();
        }

        private void AcceptLoop(TcpListener listener)
        {
            while (!mDisposed)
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

                new Thread(() => Serve(client)) { IsBackground = true, Name = "LGTV session" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var session = new Session(new WebSocketConnection(client.GetStream()));
            try
            {
                if (!session.Socket.Accept())
                {
                    return;
                }

                lock (mLock)
                {
                    mSessions.Add(session);
                }

                var pointer = session.Socket.Path != "/";
                if (pointer && !mPointerPaths.Contains(session.Socket.Path))
                {
                    return;
                }

                string message;
                while ((message = session.Socket.Receive()) != null)
                {
                    Log?.Invoke((pointer ? "pointer " : "ssap ") + message);
                    if (pointer)
                    {
                        OnPointer(message);
                    }
                    else
                    {
                        OnSsap(session, message);
                    }
                }
            }
            catch (Exception)
            {
                // A dropped connection ends the session.
            }
            finally
            {
                lock (mLock)
                {
                    mSessions.Remove(session);
                }

                client.Close();
            }
        }

        private void OnPointer(string message)
        {
            // "key:value" lines, ended by an empty line.
            var fields = message.Split('\n').Where(x => x.Contains(':')).ToDictionary(x => x.Substring(0, x.IndexOf(':')), x => x.Substring(x.IndexOf(':') + 1));
            if (fields.TryGetValue("type", out var type) && type == "button" && fields.TryGetValue("name", out var name))
            {
                lock (mLock)
                {
                    mButtons.Add(name);
                }
            }
        }

        private void OnSsap(Session session, string message)
        {
            JObject request;
            try
            {
                request = JObject.Parse(message);
            }
            catch (JsonException)
            {
                session.Send(Error(null, "400 bad request: not JSON"));
                return;
            }

            var id = (string)request["id"];
            var type = (string)request["type"];
            var payload = request["payload"] as JObject ?? new JObject();
            if (type == "register")
            {
                Register(session, id, payload);
                return;
            }

            if (!session.Registered)
            {
                session.Send(Error(id, "401 insufficient permissions (not registered)"));
                return;
            }

            var uri = (string)request["uri"] ?? "";
            if (type == "subscribe")
            {
                session.Subscriptions[uri] = id;
            }

            var reply = Handle(session, uri, payload);
            session.Send(reply == null ? Error(id, "404 no such service or method") : reply.Type == JTokenType.String ? Error(id, (string)reply) : Response(id, (JObject)reply));
            if (uri == "ssap://system/turnOff")
            {
                PowerOff();
            }
        }

        private void Register(Session session, string id, JObject payload)
        {
            var key = (string)payload["client-key"];
            bool known;
            lock (mLock)
            {
                known = key != null && mClientKeys.Contains(key);
            }

            if (!known)
            {
                Prompts++;
                session.Send(Response(id, new JObject { ["pairingType"] = "PROMPT", ["returnValue"] = true }));
                // The prompt is answered at once from AcceptPairing, unlike a real TV, which keeps
                // the prompt on screen and waits for the viewer to accept or refuse it before it
                // replies.
                if (!AcceptPairing)
                {
                    session.Send(Error(id, "403 User denied access"));
                    return;
                }

                key = Guid.NewGuid().ToString("N");
                lock (mLock)
                {
                    mClientKeys.Add(key);
                }
            }

            session.Registered = true;
            session.Send(new JObject { ["type"] = "registered", ["id"] = id, ["payload"] = new JObject { ["client-key"] = key } }.ToString(Formatting.None));
        }

        /// <summary>The reply payload, an error text, or null for an unknown uri.</summary>
        private JToken Handle(Session session, string uri, JObject payload)
        {
            lock (mLock)
            {
                switch (uri)
                {
                    case "ssap://audio/getVolume":
                        return VolumeStatus();
                    case "ssap://audio/getMute":
                        return new JObject { ["mute"] = Muted };
                    case "ssap://audio/setVolume":
                        SetAudio((int)payload["volume"], Muted);
                        return new JObject();
                    case "ssap://audio/volumeUp":
                        SetAudio(Volume + 1, Muted);
                        return new JObject();
                    case "ssap://audio/volumeDown":
                        SetAudio(Volume - 1, Muted);
                        return new JObject();
                    case "ssap://audio/setMute":
                        SetAudio(Volume, (bool)payload["mute"]);
                        return new JObject();
                    case "ssap://tv/getExternalInputList":
                        return new JObject { ["devices"] = new JArray(InputIds.Select(x => new JObject { ["id"] = x, ["label"] = x.Replace('_', ' ') })) };
                    case "ssap://tv/switchInput":
                        if (!InputIds.Contains((string)payload["inputId"]))
                        {
                            return "500 Application error: unknown input";
                        }

                        Input = (string)payload["inputId"];
                        return new JObject();
                    case "ssap://tv/getChannelList":
                        return new JObject { ["channelList"] = new JArray(ChannelTable.Select(ChannelJson)) };
                    case "ssap://tv/getCurrentChannel":
                        return ChannelJson(ChannelTable.First(x => x[0] == ChannelId));
                    case "ssap://tv/openChannel":
                        if (!ChannelTable.Any(x => x[0] == (string)payload["channelId"]))
                        {
                            return "500 Application error: unknown channel";
                        }

                        ChannelId = (string)payload["channelId"];
                        return new JObject();
                    case "ssap://tv/channelUp":
                    case "ssap://tv/channelDown":
                        var index = Array.FindIndex(ChannelTable, x => x[0] == ChannelId) + (uri.EndsWith("Up") ? 1 : ChannelTable.Length - 1);
                        ChannelId = ChannelTable[index % ChannelTable.Length][0];
                        return new JObject();
                    case "ssap://system.launcher/open":
                        mLaunched.Add("com.webos.app.browser " + payload["target"]);
                        return new JObject { ["id"] = "com.webos.app.browser" };
                    case "ssap://system.launcher/launch":
                        mLaunched.Add(payload["id"] + " " + (payload["params"] ?? new JObject()).ToString(Formatting.None));
                        return new JObject { ["id"] = payload["id"] };
                    case "ssap://system.notifications/createToast":
                        mToasts.Add((string)payload["message"]);
                        return new JObject { ["toastId"] = "toast-" + mToasts.Count };
                    case "ssap://com.webos.service.networkinput/getPointerInputSocket":
                        var path = "/resources/" + Guid.NewGuid().ToString("N") + "/netinput.pointer.sock";
                        mPointerPaths.Add(path);
                        return new JObject { ["socketPath"] = "ws://" + mAddress + ":" + mPort + path };
                    case "ssap://system/turnOff":
                        return new JObject();
                    default:
                        return null;
                }
            }
        }

        private static JObject ChannelJson(string[] channel)
        {
            return new JObject { ["channelId"] = channel[0], ["channelNumber"] = channel[1], ["channelName"] = channel[2] };
        }

        private JObject VolumeStatus()
        {
            return new JObject { ["volume"] = Volume, ["muted"] = Muted };
        }

        /// <summary>Changes volume or mute and pushes the new state to the sessions subscribed to it.</summary>
        private void SetAudio(int volume, bool muted)
        {
            Volume = Math.Max(0, Math.Min(100, volume));
            Muted = muted;
            foreach (var session in mSessions.ToArray())
            {
                if (session.Subscriptions.TryGetValue("ssap://audio/getVolume", out var volumeId))
                {
                    session.Send(Response(volumeId, VolumeStatus()));
                }

                if (session.Subscriptions.TryGetValue("ssap://audio/getMute", out var muteId))
                {
                    session.Send(Response(muteId, new JObject { ["mute"] = Muted }));
                }
            }
        }

        /// <summary>The TV goes to standby: its sockets close until a magic packet wakes it.</summary>
        private void PowerOff()
        {
            lock (mLock)
            {
                Power = false;
                mListener.Stop();
                foreach (var session in mSessions)
                {
                    session.Socket.Dispose();
                }
            }
        }

        private void WakeOnLanLoop()
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            while (!mDisposed)
            {
                byte[] packet;
                try
                {
                    packet = mWakeOnLan.Receive(ref remote);
                }
                catch (Exception)
                {
                    return;
                }

                if (!IsMagicPacket(packet))
                {
                    continue;
                }

                Log?.Invoke("magic packet");
                lock (mLock)
                {
                    MagicPackets++;
                    if (!Power)
                    {
                        Power = true;
                        StartListener();
                    }
                }
            }
        }

        /// <summary>6 bytes 0xFF, then this TV's MAC 16 times.</summary>
        private bool IsMagicPacket(byte[] packet)
        {
            if (packet.Length < 102 || packet.Take(6).Any(x => x != 0xFF))
            {
                return false;
            }

            for (var i = 0; i < 16; i++)
            {
                if (!packet.Skip(6 + i * 6).Take(6).SequenceEqual(mMac))
                {
                    return false;
                }
            }

            return true;
        }

        private void SsdpLoop()
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            while (!mDisposed)
            {
                string search;
                try
                {
                    search = Encoding.ASCII.GetString(mSsdp.Receive(ref remote));
                }
                catch (Exception)
                {
                    return;
                }

                if (search.StartsWith("M-SEARCH") && (search.Contains(ServiceType) || search.Contains("ssdp:all")))
                {
                    // Nothing in this stub serves the LOCATION URL, whereas under UPnP that URL
                    // serves the device description document.
                    var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\nLOCATION: http://" + mAddress + ":1845/\r\nSERVER: WebOS/4.1.0 UPnP/1.0\r\nST: " + ServiceType + "\r\nUSN: uuid:stand-in-" + BitConverter.ToString(mMac) + "::" + ServiceType + "\r\n\r\n");
                    mSsdp.Send(answer, answer.Length, remote);
                }
            }
        }

        private static string Response(string id, JObject payload)
        {
            payload["returnValue"] = true;
            return new JObject { ["type"] = "response", ["id"] = id, ["payload"] = payload }.ToString(Formatting.None);
        }

        private static string Error(string id, string error)
        {
            return new JObject { ["type"] = "error", ["id"] = id, ["error"] = error, ["payload"] = new JObject() }.ToString(Formatting.None);
        }

        private string[] Copy(List<string> list)
        {
            lock (mLock)
            {
                return list.ToArray();
            }
        }

        public void Dispose()
        {
            mDisposed = true;
            mListener?.Stop();
            mWakeOnLan.Close();
            mSsdp.Close();
            lock (mLock)
            {
                foreach (var session in mSessions)
                {
                    session.Socket.Dispose();
                }
            }
        }

        private sealed class Session
        {
            public Session(WebSocketConnection socket)
            {
                Socket = socket;
            }

            public WebSocketConnection Socket { get; }

            public bool Registered { get; set; }

            /// <summary>Subscribed uri -> the id its pushes carry.</summary>
            public Dictionary<string, string> Subscriptions { get; } = new Dictionary<string, string>();

            public void Send(string message)
            {
                try
                {
                    Socket.Send(message);
                }
                catch (Exception)
                {
                    // The client is gone.
                }
            }
        }
    }
}
