// Stand-in for: a Hue bridge (v1 REST API over HTTP). It keeps its lights, groups, users and network
// config from what it is sent, and pairs a new user (POST /api) only while its link button is
// pressed (PressLinkButton, "link" on the console, or POST /linkbutton), as the real bridge does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace HueBridge.StandIn
{
    /// <summary>The bridge's HTTP server on 127.0.0.1; usable in-process by tests or from <see cref="Program"/>.</summary>
    public class HueBridge : IDisposable
    {
        private static readonly TimeSpan LinkButtonTime = TimeSpan.FromSeconds(30);
        private static readonly Dictionary<string, (int Min, int Max)> Ranges = new Dictionary<string, (int, int)>
        {
            ["bri"] = (1, 254), ["hue"] = (0, 65535), ["sat"] = (0, 254), ["ct"] = (153, 500)
        };

        private readonly HttpListener mListener = new HttpListener();
        private readonly object mLock = new object();
        private readonly JObject mLights = new JObject();
        private readonly JObject mGroups = new JObject();
        private readonly JObject mConfig;
        private DateTime mLinkButtonUntil = DateTime.MinValue;

        public HueBridge(int port)
        {
            Port = port;
            mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            AddLight(1, "Extended color light", "Hue color lamp 1");
            AddLight(2, "Dimmable light", "Hue white lamp 1");
            mGroups["1"] = new JObject
            {
                ["name"] = "Living room", ["type"] = "Room", ["lights"] = new JArray("1", "2"),
                ["action"] = new JObject { ["on"] = false, ["bri"] = 254, ["hue"] = 0, ["sat"] = 0, ["ct"] = 366 }
            };
            mConfig = new JObject
            {
                ["name"] = "Hue Bridge", ["bridgeid"] = "001788FFFE000001", ["apiversion"] = "1.50.0",
                ["dhcp"] = true, ["ipaddress"] = "127.0.0.1", ["netmask"] = "255.0.0.0", ["gateway"] = "127.0.0.1",
                ["whitelist"] = new JObject()
            };
        }

        public int Port { get; }

        /// <summary>Users paired so far.</summary>
        public string[] Users
        {
            get { lock (mLock) { return ((JObject)mConfig["whitelist"]).Properties().Select(x => x.Name).ToArray(); } }
        }

        public void Start()
        {
            mListener.Start();
            Task.Run(LoopAsync);
        }

        /// <summary>Lets POST /api pair a user for the next 30 seconds.</summary>
        public void PressLinkButton()
        {
            lock (mLock)
            {
                mLinkButtonUntil = DateTime.UtcNow + LinkButtonTime;
            }
        }

        /// <summary>A copy of a light's state (on, bri, hue, sat, ct, reachable).</summary>
        public JObject LightState(int id)
        {
            lock (mLock)
            {
                return (JObject)mLights[id.ToString()]["state"].DeepClone();
            }
        }

        /// <summary>Answers one request of the v1 API as the bridge does (path from "/api").</summary>
        public JToken Handle(string method, string path, string body)
        {
            var parts = path.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0] != "api")
            {
                return Error(4, path, "method, " + method + ", not available for resource, " + path);
            }

            lock (mLock)
            {
                if (parts.Length == 1)
                {
                    return method == "POST" ? Pair(JObject.Parse(body)) : Error(1, "/", "unauthorized user");
                }

                if (parts.Length == 2 && parts[1] == "config")
                {
                    // Gives only name, bridgeid and apiversion; a real bridge's unauthenticated
                    // config also lists fields such as swversion, mac and modelid.
                    return new JObject { ["name"] = mConfig["name"], ["bridgeid"] = mConfig["bridgeid"], ["apiversion"] = mConfig["apiversion"] };
                }

                if (mConfig["whitelist"][parts[1]] == null)
                {
                    return Error(1, "/" + string.Join("/", parts.Skip(2)), "unauthorized user");
                }

                return Resource(method, parts.Skip(2).ToArray(), body);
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

        private JToken Pair(JObject request)
        {
            if (DateTime.UtcNow > mLinkButtonUntil)
            {
                return Error(101, "", "link button not pressed");
            }

            var username = Guid.NewGuid().ToString("N");
            // A missing devicetype is stored as null here, where a real bridge refuses the pairing
            // with an error.
            mConfig["whitelist"][username] = new JObject { ["name"] = request["devicetype"], ["create date"] = DateTime.UtcNow.ToString("s") };
            return new JArray(new JObject { ["success"] = new JObject { ["username"] = username } });
        }

        private JToken Resource(string method, string[] parts, string body)
        {
            var address = "/" + string.Join("/", parts);
            var kind = parts.Length > 0 ? parts[0] : "";
            JObject items = kind == "lights" ? mLights : kind == "groups" ? mGroups : null;
            var item = items != null && parts.Length > 1 ? items[parts[1]] as JObject : null;
            switch (parts.Length)
            {
                case 0 when method == "GET":
                    // The full state holds only lights, groups and config; a real bridge adds
                    // schedules, scenes, rules, sensors and resourcelinks.
                    return new JObject { ["lights"] = mLights, ["groups"] = mGroups, ["config"] = mConfig };
                case 1 when kind == "config" && method == "GET":
                    return mConfig;
                case 1 when kind == "config" && (method == "PUT" || method == "POST"):
                    return Apply(mConfig, JObject.Parse(body), address, new[] { "name", "dhcp", "ipaddress", "netmask", "gateway" });
                case 1 when items != null && method == "GET":
                    return items;
                case 1 when kind == "lights" && method == "POST":
                    // The scan finds nothing, and "lastscan" stays "active" and is stored among
                    // the lights themselves; a real bridge reports it under /lights/new, which
                    // here gives error 3.
                    mLights["lastscan"] = "active";
                    return new JArray(new JObject { ["success"] = new JObject { ["/lights"] = "Searching for new devices" } });
                case 2 when item != null && method == "GET":
                    return item;
                case 2 when item != null && method == "PUT":
                    return Apply(item, JObject.Parse(body), address, new[] { "name" });
                case 3 when kind == "lights" && parts[2] == "state" && item != null && method == "PUT":
                    return Apply((JObject)item["state"], JObject.Parse(body), address, Ranges.Keys.Concat(new[] { "on" }));
                case 3 when kind == "groups" && parts[2] == "action" && item != null && method == "PUT":
                    var change = JObject.Parse(body);
                    foreach (var id in item["lights"])
                    {
                        Apply((JObject)mLights[(string)id]["state"], change, "", Ranges.Keys.Concat(new[] { "on" }));
                    }
                    return Apply((JObject)item["action"], change, address, Ranges.Keys.Concat(new[] { "on" }));
            }
            return Error(3, address, "resource, " + address + ", not available");
        }

        /// <summary>Takes the known attributes of a change (numbers kept within their ranges) and names each in a success.</summary>
        private static JArray Apply(JObject target, JObject change, string address, IEnumerable<string> attributes)
        {
            var reply = new JArray();
            // Out-of-range numbers are clamped and unknown attributes dropped without a word,
            // where a real bridge answers with errors of type 7 or 6; nor is error 201 given for
            // changing a light that is off.
            foreach (var attribute in change.Properties().Where(x => attributes.Contains(x.Name)))
            {
                var value = attribute.Value;
                if (Ranges.TryGetValue(attribute.Name, out var range))
                {
                    value = Math.Max(range.Min, Math.Min(range.Max, value.ToObject<int>()));
                }
                target[attribute.Name] = value;
                reply.Add(new JObject { ["success"] = new JObject { [address + "/" + attribute.Name] = value } });
            }
            return reply;
        }

        private static JArray Error(int type, string address, string description)
        {
            return new JArray(new JObject { ["error"] = new JObject { ["type"] = type, ["address"] = address, ["description"] = description } });
        }

        private void AddLight(int id, string type, string name)
        {
            mLights[id.ToString()] = new JObject
            {
                ["type"] = type, ["name"] = name,
                ["state"] = new JObject { ["on"] = false, ["bri"] = 254, ["hue"] = 0, ["sat"] = 0, ["ct"] = 366, ["reachable"] = true }
            };
        }

        private async Task LoopAsync()
        {
            while (mListener.IsListening)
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

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                var method = context.Request.HttpMethod;
                var path = context.Request.Url.AbsolutePath;
                string reply;
                try
                {
                    if (method == "POST" && path == "/linkbutton")
                    {
                        PressLinkButton();
                        reply = "[]";
                    }
                    else
                    {
                        reply = Handle(method, path, body).ToString(Newtonsoft.Json.Formatting.None);
                    }
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    reply = Error(2, path, "body contains invalid json").ToString(Newtonsoft.Json.Formatting.None);
                }

                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
