// Stand-in for: a Sonos speaker (ZonePlayer), reached by 033 RenriLia.Sonos.
// What it does: serves UPnP on address:1400: the device description, SOAP actions of AVTransport (transport state,
// source URI, queue, track, position), RenderingControl (volume, mute, bass, treble, loudness) and ContentDirectory
// (Browse of the favourites "FV:2" and saved playlists "SQ:" it holds), all kept from what it is sent; a request it
// can't carry out gets a UPnPError fault (401 invalid action, 402 invalid args, 701 transition not available). GENA:
// SUBSCRIBE (new, or renewal by SID; 412 for an unknown SID), UNSUBSCRIBE, and a NOTIFY with the service's LastChange
// to each subscriber's callback on subscribing and on every change. It answers SSDP searches for the ZonePlayer type
// on a UDP port of its address.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Sonos.StandIn
{
    /// <summary>The speaker stand-in: HTTP (SOAP, GENA) on port 1400 and SSDP on one loopback address.</summary>
    public sealed class SonosSpeaker : IDisposable
    {
        /// <summary>
        /// Start runs the HTTP accept loop and the SSDP loop on background threads. Each HTTP
        /// connection carries one request, which Handle routes to the description, to Control for
        /// SOAP, or to GENA. Playback, queue and volume state lives in this object. Each non-Get
        /// SOAP action that succeeds calls Notify, and so do SetVolume, SetMute and
        /// SetTransportState. Notify starts one thread per live subscriber of that service, and
        /// Send locks on the subscriber so that subscriber's events go out one at a time.
        /// </summary>
        public const string AvTransport = "urn:schemas-upnp-org:service:AVTransport:1";
        public const string RenderingControl = "urn:schemas-upnp-org:service:RenderingControl:1";
        public const string ContentDirectory = "urn:schemas-upnp-org:service:ContentDirectory:1";
        private const string ZonePlayer = "urn:schemas-upnp-org:device:ZonePlayer:1";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Didl = "urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/";
        private static readonly XNamespace Dc = "http://purl.org/dc/elements/1.1/";
        private static readonly XNamespace Upnp = "urn:schemas-upnp-org:metadata-1-0/upnp/";

        private readonly IPAddress mAddress;
        private readonly object mLock = new object();
        private readonly List<Subscriber> mSubscribers = new List<Subscriber>();
        private readonly List<string> mActions = new List<string>();
        private readonly List<string> mQueue = new List<string>();
        private readonly List<string[]> mFavourites = new List<string[]>();
        private readonly List<string[]> mPlaylists = new List<string[]>();
        private readonly UdpClient mSsdp;
        private TcpListener mListener;
        private int mSubscriptionCount;
        private volatile bool mDisposed;

        public SonosSpeaker(IPAddress address, int ssdpPort = 0)
        {
            mAddress = address;
            mSsdp = new UdpClient(new IPEndPoint(address, ssdpPort));
            // The id is built from the IP address bytes, where a real speaker's RINCON id comes
            // from its MAC address.
            Uuid = "RINCON_" + BitConverter.ToString(address.GetAddressBytes()).Replace("-", "") + "01400";
        }

        public event Action<string> Log;

        public string Uuid { get; }

        public int SsdpPort => ((IPEndPoint)mSsdp.Client.LocalEndPoint).Port;

        /// <summary>How long it waits before it answers an SSDP search, in milliseconds (a real speaker answers within the search's MX seconds).</summary>
        public int SsdpDelay { get; set; }

        public string TransportState { get; private set; } = "STOPPED";

        public string TransportUri { get; private set; } = "";

        public int Volume { get; private set; } = 20;

        public bool Mute { get; private set; }

        public int Bass { get; private set; }

        public int Treble { get; private set; }

        public bool Loudness { get; private set; } = true;

        public int CurrentTrack { get; private set; }

        public TimeSpan RelTime { get; private set; }

        public string[] Queue { get { lock (mLock) { return mQueue.ToArray(); } } }

        /// <summary>The SOAP actions received, in order.</summary>
        public string[] Actions { get { lock (mLock) { return mActions.ToArray(); } } }

        /// <summary>Subscriptions made and renewed (by SID).</summary>
        public int Subscriptions { get { lock (mLock) { return mSubscriptionCount; } } }

        public int Renewals { get; private set; }

        /// <summary>When the last HTTP request came in (UTC).</summary>
        public DateTime LastRequest { get; private set; }

        public void AddFavourite(string title, string uri) { lock (mLock) { mFavourites.Add(new[] { title, uri }); } }

        public void AddPlaylist(string title, string uri) { lock (mLock) { mPlaylists.Add(new[] { title, uri }); } }

        public void Start()
        {
            mListener = new TcpListener(mAddress, 1400);
            mListener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(SsdpLoop) { IsBackground = true }.Start();
        }

        /// <summary>The volume changed on the speaker itself (its buttons or another app).</summary>
        public void SetVolume(int volume)
        {
            Volume = volume;
            Notify(RenderingControl);
        }

        public void SetMute(bool mute)
        {
            Mute = mute;
            Notify(RenderingControl);
        }

        public void SetTransportState(string state)
        {
            TransportState = state;
            Notify(AvTransport);
        }

        #region HTTP

        private void AcceptLoop()
        {
            while (!mDisposed)
            {
                try
                {
                    var client = mListener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var header = ReadHeader(stream);
                    var lines = header.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    var request = lines[0].Split(' ');
                    var headers = lines.Skip(1).Select(x => x.Split(new[] { ':' }, 2)).Where(x => x.Length == 2)
                        .ToDictionary(x => x[0].Trim().ToUpperInvariant(), x => x[1].Trim());
                    var body = new byte[headers.TryGetValue("CONTENT-LENGTH", out var length) ? int.Parse(length) : 0];
                    for (var read = 0; read < body.Length;)
                    {
                        var count = stream.Read(body, read, body.Length - read);
                        if (count <= 0) return;
                        read += count;
                    }

                    var reply = Handle(request[0], request[1], headers, Encoding.UTF8.GetString(body));
                    var bytes = Encoding.UTF8.GetBytes(reply);
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception ex)
                {
                    Log?.Invoke("error: " + ex.Message);
                }
            }
        }

        private static string ReadHeader(Stream stream)
        {
            var header = new StringBuilder();
            while (!header.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                var value = stream.ReadByte();
                if (value < 0) throw new IOException("closed");
                header.Append((char)value);
            }

            return header.ToString();
        }

        private static string Response(string status, string body, string extraHeaders = "")
        {
            return "HTTP/1.1 " + status + "\r\nCONTENT-TYPE: text/xml; charset=\"utf-8\"\r\nSERVER: Linux UPnP/1.0 Sonos/70.3\r\n" + extraHeaders +
                   "Content-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body;
        }

        private string Handle(string method, string path, Dictionary<string, string> headers, string body)
        {
            Log?.Invoke(method + " " + path);
            LastRequest = DateTime.UtcNow;
            switch (method)
            {
                // Only the device description is served, so the SCPD URLs it lists get 404, where
                // a real speaker serves those documents.
                case "GET" when path == "/xml/device_description.xml":
                    return Response("200 OK", Description());
                case "POST":
                    return Control(body);
                case "SUBSCRIBE":
                    return Subscribe(path, headers);
                case "UNSUBSCRIBE":
                    lock (mLock)
                    {
                        mSubscribers.RemoveAll(x => headers.TryGetValue("SID", out var sid) && x.Sid == sid);
                    }

                    return Response("200 OK", "");
                default:
                    return Response("404 Not Found", "");
            }
        }

        private string Description()
        {
            XNamespace d = "urn:schemas-upnp-org:device-1-0";
            XElement ServiceElement(string type, string path) => new XElement(d + "service",
                new XElement(d + "serviceType", type), new XElement(d + "serviceId", "urn:upnp-org:serviceId:" + type.Split(':')[3]),
                new XElement(d + "controlURL", path + "/Control"), new XElement(d + "eventSubURL", path + "/Event"),
                new XElement(d + "SCPDURL", "/xml/" + type.Split(':')[3] + "1.xml"));
            // The root device lists only MusicServices, where a real ZonePlayer also lists
            // services such as ZoneGroupTopology and DeviceProperties.
            return new XElement(d + "root", new XElement(d + "device",
                new XElement(d + "deviceType", ZonePlayer),
                new XElement(d + "friendlyName", mAddress + " - Sonos One"),
                new XElement(d + "manufacturer", "Sonos, Inc."),
                new XElement(d + "modelNumber", "S18"),
                new XElement(d + "modelName", "Sonos One"),
                new XElement(d + "roomName", "Living Room"),
                new XElement(d + "UDN", "uuid:" + Uuid),
                new XElement(d + "serviceList", ServiceElement("urn:schemas-upnp-org:service:MusicServices:1", "/MusicServices")),
                new XElement(d + "deviceList",
                    new XElement(d + "device", new XElement(d + "deviceType", "urn:schemas-upnp-org:device:MediaServer:1"),
                        new XElement(d + "serviceList", ServiceElement(ContentDirectory, "/MediaServer/ContentDirectory"))),
                    new XElement(d + "device", new XElement(d + "deviceType", "urn:schemas-upnp-org:device:MediaRenderer:1"),
                        new XElement(d + "serviceList", ServiceElement(RenderingControl, "/MediaRenderer/RenderingControl"),
                            ServiceElement(AvTransport, "/MediaRenderer/AVTransport")))))).ToString();
        }

        #endregion

        #region SOAP

        private sealed class UpnpError : Exception
        {
            public UpnpError(int code, string description) : base(description) { Code = code; }

            public int Code { get; }
        }

        private string Control(string body)
        {
            XElement action;
            try
            {
                action = XDocument.Parse(body).Root?.Element(Soap + "Body")?.Elements().First();
            }
            catch (Exception)
            {
                return Fault(new UpnpError(402, "Invalid Args"));
            }

            var args = action.Elements().ToDictionary(x => x.Name.LocalName, x => x.Value);
            string Arg(string name) => args.TryGetValue(name, out var value) ? value : throw new UpnpError(402, "Invalid Args");
            lock (mLock)
            {
                mActions.Add(action.Name.LocalName);
            }

            try
            {
                // The service is taken from the action element's namespace, and neither the POST
                // path nor the SOAPACTION header is read. Any control URL therefore reaches any
                // service, where a real speaker answers each control URL for its own service only.
                var service = action.Name.NamespaceName;
                var outputs = service == AvTransport ? AvTransportAction(action.Name.LocalName, Arg)
                    : service == RenderingControl ? RenderingAction(action.Name.LocalName, Arg)
                    : service == ContentDirectory && action.Name.LocalName == "Browse" ? Browse(Arg("ObjectID"))
                    : throw new UpnpError(401, "Invalid Action");
                XNamespace u = service;
                var response = new XElement(u + (action.Name.LocalName + "Response"), new XAttribute(XNamespace.Xmlns + "u", service),
                    outputs.Select(x => new XElement(x.Key, x.Value)));
                if (!action.Name.LocalName.StartsWith("Get", StringComparison.Ordinal) && action.Name.LocalName != "Browse")
                {
                    Notify(service);
                }

                return Response("200 OK", Envelope(response));
            }
            catch (UpnpError error)
            {
                return Fault(error);
            }
        }

        private static string Envelope(XElement content)
        {
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName),
                new XAttribute(Soap + "encodingStyle", "http://schemas.xmlsoap.org/soap/encoding/"), new XElement(Soap + "Body", content)).ToString(SaveOptions.DisableFormatting);
        }

        private static string Fault(UpnpError error)
        {
            return Response("500 Internal Server Error", "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" s:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">" +
                "<s:Body><s:Fault><faultcode>s:Client</faultcode><faultstring>UPnPError</faultstring><detail><UPnPError xmlns=\"urn:schemas-upnp-org:control-1-0\">" +
                "<errorCode>" + error.Code + "</errorCode><errorDescription>" + error.Message + "</errorDescription></UPnPError></detail></s:Fault></s:Body></s:Envelope>");
        }

        private bool QueueSource => TransportUri.StartsWith("x-rincon-queue:", StringComparison.Ordinal);

        private Dictionary<string, string> AvTransportAction(string name, Func<string, string> arg)
        {
            var outputs = new Dictionary<string, string>();
            lock (mLock)
            {
                switch (name)
                {
                    case "Play":
                        if (TransportUri == "" || (QueueSource && mQueue.Count == 0))
                            throw new UpnpError(701, "Transition not available");
                        TransportState = "PLAYING";
                        break;
                    case "Pause":
                        if (TransportState != "PLAYING")
                            throw new UpnpError(701, "Transition not available");
                        TransportState = "PAUSED_PLAYBACK";
                        break;
                    case "Stop":
                        TransportState = "STOPPED";
                        break;
                    case "Next":
                    case "Previous":
                        var track = CurrentTrack + (name == "Next" ? 1 : -1);
                        if (!QueueSource || track < 1 || track > mQueue.Count)
                            throw new UpnpError(711, "Illegal seek target");
                        CurrentTrack = track;
                        RelTime = TimeSpan.Zero;
                        break;
                    case "Seek":
                        if (arg("Unit") == "TRACK_NR" && QueueSource && int.TryParse(arg("Target"), out var number) && number >= 1 && number <= mQueue.Count)
                            CurrentTrack = number;
                        else if (arg("Unit") == "REL_TIME" && TimeSpan.TryParse(arg("Target"), CultureInfo.InvariantCulture, out var time))
                            RelTime = time;
                        else
                            throw new UpnpError(711, "Illegal seek target");
                        break;
                    case "SetAVTransportURI":
                        TransportUri = arg("CurrentURI");
                        CurrentTrack = QueueSource && mQueue.Count > 0 ? 1 : 0;
                        RelTime = TimeSpan.Zero;
                        TransportState = "STOPPED";
                        break;
                    case "AddURIToQueue":
                        var position = int.Parse(arg("DesiredFirstTrackNumberEnqueued"));
                        position = position < 1 || position > mQueue.Count ? mQueue.Count + 1 : position;
                        mQueue.Insert(position - 1, arg("EnqueuedURI"));
                        outputs["FirstTrackNumberEnqueued"] = position.ToString();
                        outputs["NumTracksAdded"] = "1";
                        outputs["NewQueueLength"] = mQueue.Count.ToString();
                        break;
                    case "RemoveAllTracksFromQueue":
                        mQueue.Clear();
                        if (QueueSource)
                        {
                            CurrentTrack = 0;
                            TransportState = "STOPPED";
                        }

                        break;
                    case "BecomeCoordinatorOfStandaloneGroup":
                        if (TransportUri.StartsWith("x-rincon:", StringComparison.Ordinal))
                        {
                            TransportUri = "";
                            TransportState = "STOPPED";
                        }

                        outputs["DelegatedGroupCoordinatorID"] = "";
                        outputs["NewGroupID"] = Uuid + ":1";
                        break;
                    case "SetPlayMode":
                        // The requested mode is neither read nor kept, where a real speaker
                        // switches to the requested shuffle and repeat mode.
                        break;
                    case "GetPositionInfo":
                        var stream = !QueueSource;
                        outputs["Track"] = CurrentTrack.ToString();
                        // Queue tracks always report the same fixed duration, where a real speaker
                        // reports each track's own length.
                        outputs["TrackDuration"] = stream ? "0:00:00" : "0:03:00";
                        outputs["TrackMetaData"] = TrackMetaData();
                        outputs["TrackURI"] = CurrentUri();
                        // RelTime stays where Seek or a track change left it, even while PLAYING,
                        // where a real speaker's position advances as it plays.
                        outputs["RelTime"] = stream ? "NOT_IMPLEMENTED" : RelTime.ToString(@"h\:mm\:ss");
                        outputs["AbsTime"] = "NOT_IMPLEMENTED";
                        outputs["RelCount"] = "2147483647";
                        outputs["AbsCount"] = "2147483647";
                        break;
                    default:
                        throw new UpnpError(401, "Invalid Action");
                }
            }

            return outputs;
        }

        private Dictionary<string, string> RenderingAction(string name, Func<string, string> arg)
        {
            var outputs = new Dictionary<string, string>();
            int Level(string argName, int min, int max)
            {
                return int.TryParse(arg(argName), out var value) && value >= min && value <= max ? value : throw new UpnpError(402, "Invalid Args");
            }

            bool Flag(string argName)
            {
                return arg(argName) == "1" || arg(argName) == "0" ? arg(argName) == "1" : throw new UpnpError(402, "Invalid Args");
            }

            switch (name)
            {
                case "SetVolume": Volume = Level("DesiredVolume", 0, 100); break;
                case "SetMute": Mute = Flag("DesiredMute"); break;
                case "SetBass": Bass = Level("DesiredBass", -10, 10); break;
                case "SetTreble": Treble = Level("DesiredTreble", -10, 10); break;
                case "SetLoudness": Loudness = Flag("DesiredLoudness"); break;
                case "GetVolume": outputs["CurrentVolume"] = Volume.ToString(); break;
                case "GetMute": outputs["CurrentMute"] = Mute ? "1" : "0"; break;
                // GetBass, GetTreble and GetLoudness end here as 401, though a real speaker
                // answers them.
                default: throw new UpnpError(401, "Invalid Action");
            }

            return outputs;
        }

        private Dictionary<string, string> Browse(string objectId)
        {
            XNamespace r = "urn:schemas-rinconnetworks-com:metadata-1-0/";
            List<string[]> entries;
            lock (mLock)
            {
                entries = (objectId == "FV:2" ? mFavourites : objectId == "SQ:" ? mPlaylists : throw new UpnpError(701, "No such object")).ToList();
            }

            var didl = new XElement(Didl + "DIDL-Lite", new XAttribute(XNamespace.Xmlns + "dc", Dc.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "upnp", Upnp.NamespaceName), new XAttribute(XNamespace.Xmlns + "r", r.NamespaceName),
                entries.Select((x, i) => new XElement(Didl + (objectId == "SQ:" ? "container" : "item"), new XAttribute("id", objectId + i),
                    new XElement(Dc + "title", x[0]), new XElement(Didl + "res", x[1]),
                    objectId == "FV:2" ? new XElement(r + "resMD", TrackDidl(x[0]).ToString()) : null)));
            // BrowseFlag, StartingIndex and RequestedCount are never read, so every entry comes
            // back in one answer. A real speaker returns at most RequestedCount entries, starting
            // at StartingIndex.
            return new Dictionary<string, string>
            {
                ["Result"] = didl.ToString(SaveOptions.DisableFormatting),
                ["NumberReturned"] = entries.Count.ToString(),
                ["TotalMatches"] = entries.Count.ToString(),
                ["UpdateID"] = "1",
            };
        }

        private static XElement TrackDidl(string title)
        {
            return new XElement(Didl + "DIDL-Lite", new XAttribute(XNamespace.Xmlns + "dc", Dc.NamespaceName), new XAttribute(XNamespace.Xmlns + "upnp", Upnp.NamespaceName),
                new XElement(Didl + "item", new XAttribute("id", "-1"), new XElement(Dc + "title", title), new XElement(Upnp + "class", "object.item.audioItem.musicTrack")));
        }

        private string CurrentUri()
        {
            return QueueSource ? (CurrentTrack > 0 && CurrentTrack <= mQueue.Count ? mQueue[CurrentTrack - 1] : "") : TransportUri;
        }

        private string TrackMetaData()
        {
            var uri = CurrentUri();
            return uri == "" ? "" : TrackDidl(Uri.UnescapeDataString(uri.Split('/', ':').Last())).ToString(SaveOptions.DisableFormatting);
        }

        #endregion

        #region GENA

        private sealed class Subscriber
        {
            public string Sid;
            public string Service;
            public Uri Callback;
            public DateTime Expires;
            public int Seq;
        }

        private string Subscribe(string path, Dictionary<string, string> headers)
        {
            var service = path.StartsWith("/MediaRenderer/AVTransport/", StringComparison.Ordinal) ? AvTransport
                : path.StartsWith("/MediaRenderer/RenderingControl/", StringComparison.Ordinal) ? RenderingControl : null;
            if (service == null)
            {
                return Response("404 Not Found", "");
            }

            var seconds = headers.TryGetValue("TIMEOUT", out var timeout) && int.TryParse(timeout.Replace("Second-", ""), out var value) ? value : 3600;
            Subscriber subscriber;
            lock (mLock)
            {
                if (headers.TryGetValue("SID", out var sid))
                {
                    subscriber = mSubscribers.FirstOrDefault(x => x.Sid == sid && x.Expires > DateTime.UtcNow);
                    if (subscriber == null)
                    {
                        return Response("412 Precondition Failed", "");
                    }

                    subscriber.Expires = DateTime.UtcNow.AddSeconds(seconds);
                    Renewals++;
                    return Response("200 OK", "", "SID: " + sid + "\r\nTIMEOUT: Second-" + seconds + "\r\n");
                }

                if (!headers.TryGetValue("CALLBACK", out var callback) || headers.TryGetValue("NT", out var nt) && nt != "upnp:event")
                {
                    return Response("412 Precondition Failed", "");
                }

                subscriber = new Subscriber
                {
                    Sid = "uuid:" + Uuid + "_sub" + (++mSubscriptionCount).ToString("D10"),
                    Service = service,
                    Callback = new Uri(callback.Trim('<', '>')),
                    Expires = DateTime.UtcNow.AddSeconds(seconds),
                };
                mSubscribers.Add(subscriber);
            }

            // The initial event follows the reply, as on the device.
            Task.Delay(200).ContinueWith(_ => Send(subscriber));
            return Response("200 OK", "", "SID: " + subscriber.Sid + "\r\nTIMEOUT: Second-" + seconds + "\r\n");
        }

        private void Notify(string service)
        {
            List<Subscriber> subscribers;
            lock (mLock)
            {
                subscribers = mSubscribers.Where(x => x.Service == service && x.Expires > DateTime.UtcNow).ToList();
            }

            foreach (var subscriber in subscribers)
            {
                new Thread(() => Send(subscriber)) { IsBackground = true }.Start();
            }
        }

        /// <summary>The service's state as the LastChange event document.</summary>
        private string LastChange(string service)
        {
            XElement Val(XNamespace ns, string name, object value, bool master = false) =>
                new XElement(ns + name, master ? new XAttribute("channel", "Master") : null, new XAttribute("val", value));
            lock (mLock)
            {
                if (service == RenderingControl)
                {
                    XNamespace rcs = "urn:schemas-upnp-org:metadata-1-0/RCS/";
                    return new XElement(rcs + "Event", new XElement(rcs + "InstanceID", new XAttribute("val", "0"),
                        Val(rcs, "Volume", Volume, true), Val(rcs, "Mute", Mute ? 1 : 0, true), Val(rcs, "Bass", Bass),
                        Val(rcs, "Treble", Treble), Val(rcs, "Loudness", Loudness ? 1 : 0, true))).ToString(SaveOptions.DisableFormatting);
                }

                XNamespace avt = "urn:schemas-upnp-org:metadata-1-0/AVT/";
                // Only these five AVTransport variables are sent, where a real speaker's
                // LastChange also carries others such as CurrentPlayMode and CurrentTrackDuration.
                return new XElement(avt + "Event", new XElement(avt + "InstanceID", new XAttribute("val", "0"),
                    Val(avt, "TransportState", TransportState), Val(avt, "CurrentTrack", CurrentTrack),
                    Val(avt, "NumberOfTracks", QueueSource ? mQueue.Count : TransportUri == "" ? 0 : 1),
                    Val(avt, "AVTransportURI", TransportUri), Val(avt, "CurrentTrackMetaData", TrackMetaData()))).ToString(SaveOptions.DisableFormatting);
            }
        }

        /// <summary>
        /// Sends the service's current state; a subscriber's events go one at a time, each after the last was
        /// answered, so the last one received holds the latest state.
        /// </summary>
        private void Send(Subscriber subscriber)
        {
            lock (subscriber)
            {
                try
                {
                    var body = "<e:propertyset xmlns:e=\"urn:schemas-upnp-org:event-1-0\"><e:property><LastChange>" +
                               SecurityElement.Escape(LastChange(subscriber.Service)) + "</LastChange></e:property></e:propertyset>";
                    var request = "NOTIFY " + subscriber.Callback.PathAndQuery + " HTTP/1.1\r\nHOST: " + subscriber.Callback.Authority +
                                  "\r\nCONTENT-TYPE: text/xml; charset=\"utf-8\"\r\nNT: upnp:event\r\nNTS: upnp:propchange\r\nSID: " + subscriber.Sid +
                                  "\r\nSEQ: " + subscriber.Seq++ + "\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n\r\n" + body;
                    using var client = new TcpClient { ReceiveTimeout = 5000, SendTimeout = 5000 };
                    client.Connect(subscriber.Callback.Host, subscriber.Callback.Port);
                    var stream = client.GetStream();
                    var bytes = Encoding.UTF8.GetBytes(request);
                    stream.Write(bytes, 0, bytes.Length);
                    // Read outside Log?.Invoke, whose argument is not evaluated without a listener: the lock holds until the answer.
                    var answer = ReadHeader(stream).Split('\r')[0];
                    Log?.Invoke("NOTIFY " + subscriber.Sid + " " + answer);
                }
                catch (Exception ex)
                {
                    Log?.Invoke("NOTIFY " + subscriber.Sid + " failed: " + ex.Message);
                }
            }
        }

        #endregion

        #region SSDP

        private void SsdpLoop()
        {
            while (!mDisposed)
            {
                try
                {
                    IPEndPoint sender = null;
                    var search = Encoding.ASCII.GetString(mSsdp.Receive(ref sender));
                    if (search.StartsWith("M-SEARCH", StringComparison.Ordinal) && (search.Contains("ST: " + ZonePlayer) || search.Contains("ST: ssdp:all")))
                    {
                        // One reply with the ZonePlayer type goes back for either search target. A
                        // real device answers ssdp:all once for its root device, once for each
                        // embedded device and once for each service.
                        var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age = 1800\r\nEXT:\r\nLOCATION: http://" + mAddress +
                                                            ":1400/xml/device_description.xml\r\nSERVER: Linux UPnP/1.0 Sonos/70.3\r\nST: " + ZonePlayer +
                                                            "\r\nUSN: uuid:" + Uuid + "::" + ZonePlayer + "\r\n\r\n");
                        Thread.Sleep(SsdpDelay);
                        mSsdp.Send(reply, reply.Length, sender);
                    }
                }
                catch (Exception)
                {
                    if (mDisposed) return;
                }
            }
        }

        #endregion

        public void Dispose()
        {
            mDisposed = true;
            mListener?.Stop();
            mSsdp.Close();
        }
    }
}
