// Stand-in for: an SMA Sunny WebBox data logger with its inverters, reached by 026 RenriLia.SMA over its
// RPC interface: HTTP POST /rpc with the body RPC={"version":"1.0","proc":...,"id":...,"format":"JSON"
// [,"passwd":md5 hex][,"params":...]}. It answers GetPlantOverview (GriPwr, GriEgyTdy, GriEgyTot summed
// from the devices' Pac and E-Total channels), GetDevices (key and name of each device) and GetParameter
// (the asked channels of the asked devices), each from the state the devices were given. GetParameter
// needs the MD5 hash of the box's password when one is set; a wrong or missing hash, an unknown proc or
// a malformed request is answered with an "error" member instead of "result", as the box does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace SMA.StandIn
{
    /// <summary>The WebBox stand-in: an HTTP listener on 127.0.0.1 and the channels of its devices.</summary>
    public sealed class WebBox : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private readonly List<Device> mDevices = new List<Device>();
        private readonly List<JObject> mRequests = new List<JObject>();
        private readonly object mLock = new object();

        /// <param name="port">Port on 127.0.0.1; 0 takes a free one.</param>
        /// <param name="password">The box's password; empty for none.</param>
        public WebBox(int port, string password)
        {
            Port = port == 0 ? FreePort() : port;
            Password = password ?? "";
            mListener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        }

        public int Port { get; }

        public string Password { get; }

        /// <summary>The requests received so far (the JSON after "RPC="), oldest first.</summary>
        public JObject[] Requests
        {
            get { lock (mLock) { return mRequests.ToArray(); } }
        }

        /// <summary>Raised with each request and the answer sent to it.</summary>
        public event Action<JObject, JObject> Answered;

        public void Start()
        {
            mListener.Start();
            Task.Run(LoopAsync);
        }

        /// <summary>Adds a device (key "type:serial", as the box names them).</summary>
        public void AddDevice(string key, string name)
        {
            lock (mLock)
            {
                mDevices.Add(new Device { Key = key, Name = name });
            }
        }

        /// <summary>Sets a channel of a device; the first E-Total of a day is where that day's yield starts.</summary>
        public void SetChannel(string key, string meta, string value)
        {
            lock (mLock)
            {
                Device device = mDevices.First(d => d.Key == key);
                if (meta == "E-Total" && device.Day != DateTime.Today)
                {
                    device.Day = DateTime.Today;
                    device.DayStart = Number(value);
                }

                device.Channels[meta] = value;
            }
        }

        public void Dispose()
        {
            if (mListener.IsListening)
            {
                mListener.Stop();
            }

            mListener.Close();
        }

        private async Task LoopAsync()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await mListener.GetContextAsync().ConfigureAwait(false);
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
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            JObject answer;
            int status = 200;
            if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/rpc")
            {
                status = 404;
                answer = new JObject();
            }
            else
            {
                answer = Answer(body);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>The answer to one request body ("RPC=" and the JSON, plain or URL-encoded).</summary>
        private JObject Answer(string body)
        {
            JObject request;
            try
            {
                body = body.StartsWith("RPC=", StringComparison.Ordinal) ? body.Substring(4) : body;
                request = JObject.Parse(body.TrimStart().StartsWith("{") ? body : WebUtility.UrlDecode(body));
            }
            catch (Exception)
            {
                return new JObject { ["version"] = "1.0", ["error"] = "Invalid request" };
            }

            var answer = new JObject { ["version"] = "1.0", ["proc"] = request["proc"], ["id"] = request["id"] };
            lock (mLock)
            {
                mRequests.Add(request);
                string proc = (string)request["proc"];
                if ((string)request["version"] != "1.0" || (string)request["format"] != "JSON")
                {
                    answer["error"] = "Unsupported version or format";
                }
                else if (proc == "GetPlantOverview")
                {
                    answer["result"] = new JObject { ["overview"] = PlantOverview() };
                }
                else if (proc == "GetDevices")
                {
                    answer["result"] = new JObject
                    {
                        ["totalDevicesReturned"] = mDevices.Count,
                        ["devices"] = new JArray(mDevices.Select(d => new JObject { ["key"] = d.Key, ["name"] = d.Name, ["children"] = new JArray() })),
                    };
                }
                else if (proc == "GetParameter")
                {
                    if (Password != "" && (string)request["passwd"] != Md5(Password))
                    {
                        answer["error"] = "Access denied: wrong password";
                    }
                    else
                    {
                        answer["result"] = new JObject { ["devices"] = Parameters(request["params"]?["devices"] as JArray) };
                    }
                }
                else
                {
                    answer["error"] = "Unknown procedure";
                }
            }

            Answered?.Invoke(request, answer);
            return answer;
        }

        private JArray PlantOverview()
        {
            double power = mDevices.Sum(d => d.Channels.TryGetValue("Pac", out string v) ? Number(v) : 0);
            double total = mDevices.Sum(d => d.Channels.TryGetValue("E-Total", out string v) ? Number(v) : 0);
            double today = mDevices.Sum(d => d.Day == DateTime.Today && d.Channels.TryGetValue("E-Total", out string v) ? Number(v) - d.DayStart : 0);
            return new JArray(
                Channel("GriPwr", Text(power), "W"),
                Channel("GriEgyTdy", Text(today), "kWh"),
                Channel("GriEgyTot", Text(total), "kWh"));
        }

        /// <summary>The asked channels (all when none are named) of each asked device that exists.</summary>
        private JArray Parameters(JArray asked)
        {
            var devices = new JArray();
            foreach (JObject entry in (asked ?? new JArray()).OfType<JObject>())
            {
                Device device = mDevices.FirstOrDefault(d => d.Key == (string)entry["key"]);
                if (device == null)
                {
                    continue;
                }

                IEnumerable<string> metas = (entry["channels"] as JArray)?.Select(c => (string)c) ?? device.Channels.Keys;
                var channels = new JArray(metas.Where(device.Channels.ContainsKey).Select(m => Channel(m, device.Channels[m], null)));
                devices.Add(new JObject { ["key"] = device.Key, ["channels"] = channels });
            }

            return devices;
        }

        private static JObject Channel(string meta, string value, string unit)
        {
            var channel = new JObject { ["meta"] = meta, ["name"] = meta, ["value"] = value };
            if (unit != null)
            {
                channel["unit"] = unit;
            }

            return channel;
        }

        /// <summary>The lowercase hex MD5 of the UTF-8 text, as the box compares "passwd".</summary>
        public static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        private static double Number(string value)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : 0;
        }

        private static string Text(double value)
        {
            return Math.Round(value, 3).ToString(CultureInfo.InvariantCulture);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private sealed class Device
        {
            public string Key;
            public string Name;
            public DateTime Day;
            public double DayStart;
            public readonly Dictionary<string, string> Channels = new Dictionary<string, string>();
        }
    }
}
