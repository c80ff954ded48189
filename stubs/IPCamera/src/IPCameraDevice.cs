// Stand-in for: an ONVIF IP camera. Over HTTP on its own address and port it serves a JPEG snapshot
// (GET /snapshot.jpg) behind HTTP digest authentication and the ONVIF device, media, PTZ and events
// services (SOAP 1.2 POSTs, each checked for a WS-Security UsernameToken with a PasswordDigest). It keeps
// its pan/tilt/zoom position from the ContinuousMove/Stop calls it is sent, draws the snapshot from it,
// and hands motion raised by RaiseMotion (the console's "motion on|off" or GET /motion?state=on|off) to
// its pull-point subscription. It answers WS-Discovery probes on a UDP port of its own address.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;

namespace IPCamera.StandIn
{
    /// <summary>The camera's HTTP server (and WS-Discovery responder); usable in-process by tests or from <see cref="Program"/>.</summary>
    public sealed class IPCameraDevice : IDisposable
    {
        public const string Realm = "IPCamera";
        public const string ProfileToken = "Profile_1";

        private const string Namespaces =
            "xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:tt=\"http://www.onvif.org/ver10/schema\" " +
            "xmlns:tds=\"http://www.onvif.org/ver10/device/wsdl\" xmlns:trt=\"http://www.onvif.org/ver10/media/wsdl\" " +
            "xmlns:tptz=\"http://www.onvif.org/ver20/ptz/wsdl\" xmlns:tev=\"http://www.onvif.org/ver10/events/wsdl\" " +
            "xmlns:wsnt=\"http://docs.oasis-open.org/wsn/b-2\" xmlns:wsa5=\"http://www.w3.org/2005/08/addressing\" " +
            "xmlns:ter=\"http://www.onvif.org/ver10/error\"";

        private readonly HttpListener mListener = new HttpListener();
        private readonly object mLock = new object();
        private readonly HashSet<string> mNonces = new HashSet<string>();
        private readonly Dictionary<string, Queue<bool>> mSubscriptions = new Dictionary<string, Queue<bool>>();
        private readonly List<string> mOperations = new List<string>();
        private readonly string mUser;
        private readonly string mPassword;
        private UdpClient mDiscovery;
        private bool mStopped;
        private double mPan, mTilt, mZoom, mVx, mVy, mVz;
        private DateTime mMoveFrom, mMoveUntil;

        public IPCameraDevice(IPAddress address, int port, string user, string password)
        {
            Address = address;
            Port = port;
            mUser = user;
            mPassword = password;
            mListener.Prefixes.Add("http://" + address + ":" + port + "/");
        }

        public IPAddress Address { get; }

        public int Port { get; }

        public string BaseUrl => "http://" + Address + ":" + Port;

        /// <summary>Snapshots served to an authenticated client.</summary>
        public int SnapshotsServed { get; private set; }

        /// <summary>Requests refused for wrong credentials (HTTP digest or UsernameToken).</summary>
        public int Refused { get; private set; }

        /// <summary>The ONVIF operations accepted so far, in order.</summary>
        public string[] Operations
        {
            get { lock (mLock) { return mOperations.ToArray(); } }
        }

        /// <summary>Pull-point subscriptions created so far.</summary>
        public int Subscriptions { get; private set; }

        /// <summary>The current pan, tilt (-1..1) and zoom (0..1).</summary>
        public (double Pan, double Tilt, double Zoom) Position
        {
            get { lock (mLock) { Fold(); return (mPan, mTilt, mZoom); } }
        }

        public void Start()
        {
            mListener.Start();
            Task.Run(LoopAsync);
        }

        /// <summary>Answers WS-Discovery probes sent to the given UDP port of this address.</summary>
        public void StartDiscovery(int port)
        {
            mDiscovery = new UdpClient(new IPEndPoint(Address, port));
            Task.Run(DiscoveryLoopAsync);
        }

        /// <summary>The motion detector changed: the next PullMessages of each open subscription reports it.</summary>
        public void RaiseMotion(bool motion)
        {
            lock (mLock)
            {
                foreach (var queue in mSubscriptions.Values)
                {
                    queue.Enqueue(motion);
                }

                System.Threading.Monitor.PulseAll(mLock);
            }
        }

        public void Dispose()
        {
            lock (mLock)
            {
                mStopped = true;
                System.Threading.Monitor.PulseAll(mLock);
            }

            mDiscovery?.Close();
            mListener.Close();
        }

        private async Task LoopAsync()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await mListener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                var request = context.Request;
                if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/snapshot.jpg")
                {
                    Snapshot(context);
                }
                else if (request.Url.AbsolutePath == "/motion")
                {
                    RaiseMotion(request.QueryString["state"] != "off");
                    Reply(context.Response, 200, "text/plain", "ok");
                }
                else if (request.HttpMethod == "POST")
                {
                    string body;
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }

                    Soap(context.Response, request.Url.AbsolutePath, body);
                }
                else
                {
                    Reply(context.Response, 404, "text/plain", "not found");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("IP camera stand-in: " + ex.Message);
            }
            finally
            {
                context.Response.Close();
            }
        }

        #region Snapshot and HTTP digest

        private void Snapshot(HttpListenerContext context)
        {
            if (!CheckDigest(context.Request.Headers["Authorization"], context.Request.HttpMethod))
            {
                var nonce = Guid.NewGuid().ToString("N");
                lock (mLock)
                {
                    mNonces.Add(nonce);
                }

                context.Response.AddHeader("WWW-Authenticate", "Digest realm=\"" + Realm + "\", qop=\"auth\", nonce=\"" + nonce + "\", algorithm=MD5");
                Reply(context.Response, 401, "text/plain", "Unauthorized");
                return;
            }

            byte[] image = DrawSnapshot();
            lock (mLock)
            {
                SnapshotsServed++;
            }

            context.Response.StatusCode = 200;
            context.Response.ContentType = "image/jpeg";
            context.Response.ContentLength64 = image.Length;
            context.Response.OutputStream.Write(image, 0, image.Length);
        }

        /// <summary>RFC 2617: response = MD5(HA1:nonce[:nc:cnonce:qop]:HA2), HA1 = MD5(user:realm:password), HA2 = MD5(method:uri).</summary>
        private bool CheckDigest(string header, string method)
        {
            if (header == null || !header.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var p = Regex.Matches(header.Substring(7), "(\\w+)\\s*=\\s*(?:\"([^\"]*)\"|([^,\\s]+))").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value.ToLowerInvariant(), m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
            p.TryGetValue("nonce", out var nonce);
            p.TryGetValue("qop", out var qop);
            lock (mLock)
            {
                if (nonce == null || !mNonces.Contains(nonce))
                {
                    return false;
                }
            }

            string ha1 = Md5(p["username"] + ":" + Realm + ":" + mPassword);
            string ha2 = Md5(method + ":" + p["uri"]);
            string expected = string.IsNullOrEmpty(qop)
                ? Md5(ha1 + ":" + nonce + ":" + ha2)
                : Md5(ha1 + ":" + nonce + ":" + p["nc"] + ":" + p["cnonce"] + ":" + qop + ":" + ha2);
            bool ok = p["username"] == mUser && expected == p["response"];
            if (!ok)
            {
                lock (mLock)
                {
                    Refused++;
                }
            }

            return ok;
        }

        private static string Md5(string text)
        {
            using var md5 = MD5.Create();
            return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        /// <summary>A 160x120 frame with a mark where the camera points and a bar for its zoom.</summary>
        private byte[] DrawSnapshot()
        {
            var (pan, tilt, zoom) = Position;
            using var bitmap = new Bitmap(160, 120);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.DarkSlateGray);
                graphics.FillEllipse(Brushes.White, (float)(75 + pan * 70), (float)(55 - tilt * 50), 10, 10);
                graphics.FillRectangle(Brushes.Orange, 0, 115, (float)(zoom * 160), 5);
            }

            using var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Jpeg);
            return stream.ToArray();
        }

        #endregion

        #region ONVIF

        private void Soap(HttpListenerResponse response, string path, string text)
        {
            var document = new XmlDocument();
            document.LoadXml(text);
            var body = document.GetElementsByTagName("Body", "http://www.w3.org/2003/05/soap-envelope").Cast<XmlElement>().FirstOrDefault();
            var operation = body?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (operation == null)
            {
                Fault(response, "ter:InvalidArgVal", "No operation");
                return;
            }

            if (!CheckUsernameToken(document))
            {
                lock (mLock)
                {
                    Refused++;
                }

                Fault(response, "ter:NotAuthorized", "Sender not Authorized");
                return;
            }

            lock (mLock)
            {
                mOperations.Add(operation.LocalName);
            }

            string result = Operate(operation, path);
            if (result == null)
            {
                Fault(response, "ter:ActionNotSupported", "Optional Action Not Implemented");
                return;
            }

            Reply(response, 200, "application/soap+xml; charset=utf-8", Envelope(result));
        }

        /// <summary>WS-Security UsernameToken profile: Password = Base64(SHA-1(nonce bytes + Created + password)).</summary>
        private bool CheckUsernameToken(XmlDocument document)
        {
            var token = document.SelectSingleNode("//*[local-name()='UsernameToken']");
            string Child(string name) => token?.SelectSingleNode("*[local-name()='" + name + "']")?.InnerText;
            string user = Child("Username"), password = Child("Password"), nonce = Child("Nonce"), created = Child("Created");
            if (user == null || password == null || nonce == null || created == null)
            {
                return false;
            }

            byte[] nonceBytes = Convert.FromBase64String(nonce);
            byte[] rest = Encoding.UTF8.GetBytes(created + mPassword);
            using var sha1 = SHA1.Create();
            string expected = Convert.ToBase64String(sha1.ComputeHash(nonceBytes.Concat(rest).ToArray()));
            return user == mUser && expected == password;
        }

        private string Operate(XmlElement operation, string path)
        {
            string Value(string name) => operation.SelectSingleNode(".//*[local-name()='" + name + "']")?.InnerText;
            switch (operation.LocalName)
            {
                case "GetCapabilities":
                    return "<tds:GetCapabilitiesResponse><tds:Capabilities>" +
                        "<tt:Device><tt:XAddr>" + BaseUrl + "/onvif/device_service</tt:XAddr></tt:Device>" +
                        "<tt:Events><tt:XAddr>" + BaseUrl + "/onvif/events_service</tt:XAddr><tt:WSPullPointSupport>true</tt:WSPullPointSupport></tt:Events>" +
                        "<tt:Media><tt:XAddr>" + BaseUrl + "/onvif/media_service</tt:XAddr></tt:Media>" +
                        "<tt:PTZ><tt:XAddr>" + BaseUrl + "/onvif/ptz_service</tt:XAddr></tt:PTZ>" +
                        "</tds:Capabilities></tds:GetCapabilitiesResponse>";
                case "GetProfiles":
                    return "<trt:GetProfilesResponse><trt:Profiles token=\"" + ProfileToken + "\" fixed=\"true\"><tt:Name>MainStream</tt:Name></trt:Profiles></trt:GetProfilesResponse>";
                case "GetSnapshotUri":
                    // For a profile token it doesn't know, an ONVIF camera answers with the
                    // ter:InvalidArgVal fault and subcode ter:NoProfile. Here the null result
                    // becomes ter:ActionNotSupported in Soap instead.
                    return Value("ProfileToken") != ProfileToken ? null :
                        "<trt:GetSnapshotUriResponse><trt:MediaUri><tt:Uri>" + BaseUrl + "/snapshot.jpg</tt:Uri>" +
                        "<tt:InvalidAfterConnect>false</tt:InvalidAfterConnect><tt:InvalidAfterReboot>false</tt:InvalidAfterReboot><tt:Timeout>PT0S</tt:Timeout></trt:MediaUri></trt:GetSnapshotUriResponse>";
                case "GetStreamUri":
                    return Value("ProfileToken") != ProfileToken ? null :
                        "<trt:GetStreamUriResponse><trt:MediaUri><tt:Uri>rtsp://" + Address + ":554/" + ProfileToken + "</tt:Uri>" +
                        "<tt:InvalidAfterConnect>false</tt:InvalidAfterConnect><tt:InvalidAfterReboot>false</tt:InvalidAfterReboot><tt:Timeout>PT0S</tt:Timeout></trt:MediaUri></trt:GetStreamUriResponse>";
                case "ContinuousMove":
                    Move(operation);
                    return "<tptz:ContinuousMoveResponse/>";
                case "Stop":
                    // An ONVIF Stop request can carry PanTilt and Zoom flags to halt only one kind
                    // of movement. This stub ignores them and always halts pan, tilt and zoom
                    // together.
                    lock (mLock)
                    {
                        Fold();
                        mVx = mVy = mVz = 0;
                    }

                    return "<tptz:StopResponse/>";
                case "GetPresets":
                    return "<tptz:GetPresetsResponse/>";
                case "CreatePullPointSubscription":
                    string id;
                    lock (mLock)
                    {
                        id = (++Subscriptions).ToString();
                        mSubscriptions[id] = new Queue<bool>();
                    }

                    // The reply promises termination after 60 seconds, but this stub never ends a
                    // subscription or drops its queue. Under WS-BaseNotification, a subscription
                    // that is not renewed ends at its termination time.
                    return "<tev:CreatePullPointSubscriptionResponse><tev:SubscriptionReference><wsa5:Address>" + BaseUrl + "/onvif/subscription/" + id + "</wsa5:Address></tev:SubscriptionReference>" +
                        Times(TimeSpan.FromSeconds(60)) + "</tev:CreatePullPointSubscriptionResponse>";
                case "PullMessages":
                    return Pull(SubscriptionQueue(path), XmlConvert.ToTimeSpan(Value("Timeout") ?? "PT10S"));
                case "Unsubscribe":
                    lock (mLock)
                    {
                        return mSubscriptions.Remove(path.Substring(path.LastIndexOf('/') + 1)) ? "<wsnt:UnsubscribeResponse/>" : null;
                    }
                default:
                    return null;
            }
        }

        private void Move(XmlElement operation)
        {
            double Attribute(string element, string name)
            {
                var node = (XmlElement)operation.SelectSingleNode(".//*[local-name()='" + element + "']");
                return node == null || !node.HasAttribute(name) ? 0 : double.Parse(node.GetAttribute(name), CultureInfo.InvariantCulture);
            }

            var timeout = operation.SelectSingleNode(".//*[local-name()='Timeout']")?.InnerText;
            lock (mLock)
            {
                Fold();
                mVx = Attribute("PanTilt", "x");
                mVy = Attribute("PanTilt", "y");
                mVz = Attribute("Zoom", "x");
                mMoveUntil = mMoveFrom + (timeout == null ? TimeSpan.FromSeconds(60) : XmlConvert.ToTimeSpan(timeout));
            }
        }

        /// <summary>Adds the move since the last fold to the position (under the lock).</summary>
        private void Fold()
        {
            var now = DateTime.UtcNow;
            double seconds = Math.Max(0, ((now < mMoveUntil ? now : mMoveUntil) - mMoveFrom).TotalSeconds);
            mPan = Math.Max(-1, Math.Min(1, mPan + mVx * seconds));
            mTilt = Math.Max(-1, Math.Min(1, mTilt + mVy * seconds));
            mZoom = Math.Max(0, Math.Min(1, mZoom + mVz * seconds));
            mMoveFrom = now;
        }

        private Queue<bool> SubscriptionQueue(string path)
        {
            lock (mLock)
            {
                return mSubscriptions.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out var queue) ? queue : null;
            }
        }

        private string Pull(Queue<bool> queue, TimeSpan timeout)
        {
            if (queue == null)
            {
                return null;
            }

            var end = DateTime.UtcNow + timeout;
            var messages = new StringBuilder();
            lock (mLock)
            {
                while (queue.Count == 0 && !mStopped && DateTime.UtcNow < end)
                {
                    System.Threading.Monitor.Wait(mLock, end - DateTime.UtcNow);
                }

                // An ONVIF PullMessages request carries a MessageLimit that the reply must not
                // exceed. This stub ignores it and returns every queued change at once.
                while (queue.Count > 0)
                {
                    messages.Append("<wsnt:NotificationMessage><wsnt:Topic Dialect=\"http://www.onvif.org/ver10/tev/topicExpression/ConcreteSet\">tns1:RuleEngine/CellMotionDetector/Motion</wsnt:Topic>" +
                        "<wsnt:Message><tt:Message UtcTime=\"" + XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc) + "\" PropertyOperation=\"Changed\">" +
                        "<tt:Source><tt:SimpleItem Name=\"VideoSourceConfigurationToken\" Value=\"VideoSource_1\"/></tt:Source>" +
                        "<tt:Data><tt:SimpleItem Name=\"IsMotion\" Value=\"" + (queue.Dequeue() ? "true" : "false") + "\"/></tt:Data></tt:Message></wsnt:Message></wsnt:NotificationMessage>");
                }
            }

            return "<tev:PullMessagesResponse>" + Times(TimeSpan.FromSeconds(60)).Replace("wsnt:CurrentTime", "tev:CurrentTime").Replace("wsnt:TerminationTime", "tev:TerminationTime") +
                messages + "</tev:PullMessagesResponse>";
        }

        private static string Times(TimeSpan left)
        {
            var now = DateTime.UtcNow;
            return "<wsnt:CurrentTime>" + XmlConvert.ToString(now, XmlDateTimeSerializationMode.Utc) + "</wsnt:CurrentTime>" +
                "<wsnt:TerminationTime>" + XmlConvert.ToString(now + left, XmlDateTimeSerializationMode.Utc) + "</wsnt:TerminationTime>";
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><s:Envelope " + Namespaces + "><s:Body>" + body + "</s:Body></s:Envelope>";
        }

        /// <summary>A SOAP 1.2 sender fault with an ONVIF subcode, sent as HTTP 400.</summary>
        private static void Fault(HttpListenerResponse response, string subcode, string reason)
        {
            Reply(response, 400, "application/soap+xml; charset=utf-8", Envelope(
                "<s:Fault><s:Code><s:Value>s:Sender</s:Value><s:Subcode><s:Value>" + subcode + "</s:Value></s:Subcode></s:Code>" +
                "<s:Reason><s:Text xml:lang=\"en\">" + reason + "</s:Text></s:Reason></s:Fault>"));
        }

        private static void Reply(HttpListenerResponse response, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        #endregion

        #region WS-Discovery

        private async Task DiscoveryLoopAsync()
        {
            var client = mDiscovery;
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await client.ReceiveAsync();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    var document = new XmlDocument();
                    document.LoadXml(Encoding.UTF8.GetString(received.Buffer));
                    var types = document.SelectSingleNode("//*[local-name()='Probe']/*[local-name()='Types']")?.InnerText ?? "";
                    var messageId = document.SelectSingleNode("//*[local-name()='MessageID']")?.InnerText;
                    if (!types.Contains("NetworkVideoTransmitter") || messageId == null)
                    {
                        continue;
                    }

                    var reply = Encoding.UTF8.GetBytes(ProbeMatches(messageId));
                    await client.SendAsync(reply, reply.Length, received.RemoteEndPoint);
                }
                catch (XmlException)
                {
                }
            }
        }

        private string ProbeMatches(string relatesTo)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" " +
                "xmlns:a=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\" xmlns:d=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\" xmlns:dn=\"http://www.onvif.org/ver10/network/wsdl\">" +
                "<s:Header><a:MessageID>uuid:" + Guid.NewGuid() + "</a:MessageID><a:RelatesTo>" + relatesTo + "</a:RelatesTo>" +
                "<a:To>http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous</a:To>" +
                "<a:Action>http://schemas.xmlsoap.org/ws/2005/04/discovery/ProbeMatches</a:Action></s:Header>" +
                "<s:Body><d:ProbeMatches><d:ProbeMatch><a:EndpointReference><a:Address>urn:uuid:" + Port.ToString("x8") + "-0000-0000-0000-000000000000</a:Address></a:EndpointReference>" +
                "<d:Types>dn:NetworkVideoTransmitter</d:Types><d:XAddrs>" + BaseUrl + "/onvif/device_service</d:XAddrs><d:MetadataVersion>1</d:MetadataVersion>" +
                "</d:ProbeMatch></d:ProbeMatches></s:Body></s:Envelope>";
        }

        #endregion
    }
}
