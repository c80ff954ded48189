// Stand-in for: a Fibaro Home Center gateway, reached by 003 RenriLia.Fibaro over its REST API (HTTP, Basic auth).
// What it does: listens on http://127.0.0.1:port/ and keeps a device table (id, name, type, baseType, parentId,
// properties). GET api/devices lists it; POST api/devices/{id}/action/{name} with {"args":[...]} changes the
// device's properties as the action says (turnOn/turnOff, setValue, open/close, secure/unsecure, setColor,
// setBrightness, setTargetLevel, setThermostatMode, setHeatingThermostatSetpoint) and records the action. Each
// property change, from an action or from the device itself (Change), and each button event (PressKey) is queued
// under a rising number; GET api/refreshStates answers the current number at once, and ?last=N the changes and
// events after N, holding the request until one arrives or the hold time ends. A request without the right
// Basic credentials gets 401.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Fibaro.StandIn
{
    /// <summary>The Home Center stand-in: an HTTP server holding the device table and its change queue.</summary>
    public sealed class HomeCenter : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private readonly List<JObject> mDevices = new List<JObject>();
        private readonly List<(int Number, JObject Change, JObject Event)> mQueue = new List<(int, JObject, JObject)>();
        private readonly List<string> mActions = new List<string>();
        private readonly object mLock = new object();
        private int mLast = 1;

        public HomeCenter(int port, string userName, string password, int holdMs = 30000)
        {
            Url = "http://127.0.0.1:" + port + "/";
            UserName = userName;
            Password = password;
            HoldMs = holdMs;
            mListener.Prefixes.Add(Url);
        }

        public string Url { get; }

        public string UserName { get; }

        public string Password { get; }

        /// <summary>How long a refreshStates request with nothing new is held open.</summary>
        public int HoldMs { get; }

        /// <summary>Actions received, in order, as "id name [args]", e.g. "5 turnOn [5,"turnOn"]".</summary>
        public string[] Actions
        {
            get
            {
                lock (mLock)
                {
                    return mActions.ToArray();
                }
            }
        }

        /// <summary>Raised with the text of each action received.</summary>
        public event Action<string> ActionReceived;

        public void Start()
        {
            mListener.Start();
            new Thread(Loop) { IsBackground = true, Name = "Home Center" }.Start();
        }

        public void Dispose()
        {
            if (mListener.IsListening)
            {
                mListener.Stop();
            }

            mListener.Close();
        }

        /// <summary>Adds a device to the table (child devices name their node in parentId).</summary>
        public void AddDevice(int id, string name, string type, string baseType, int parentId, JObject properties)
        {
            lock (mLock)
            {
                mDevices.Add(new JObject
                {
                    ["id"] = id,
                    ["name"] = name,
                    ["type"] = type,
                    ["baseType"] = baseType,
                    ["parentId"] = parentId,
                    ["properties"] = properties ?? new JObject(),
                });
            }
        }

        /// <summary>A property of a device; null when the device or property is not there.</summary>
        public JToken GetProperty(int id, string name)
        {
            lock (mLock)
            {
                return Find(id)?["properties"]?[name];
            }
        }

        /// <summary>The device itself changes a property (operated by hand); the change is queued.</summary>
        public void Change(int id, string name, JToken value)
        {
            lock (mLock)
            {
                SetProperty(Find(id), name, value);
            }
        }

        /// <summary>A button of a scene controller is used; a CentralSceneEvent is queued.</summary>
        public void PressKey(int id, int keyId, string keyAttribute)
        {
            lock (mLock)
            {
                Enqueue(null, new JObject
                {
                    ["type"] = "CentralSceneEvent",
                    ["data"] = new JObject { ["id"] = id, ["keyId"] = keyId, ["keyAttribute"] = keyAttribute },
                });
            }
        }

        private void Loop()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = mListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                // Own thread per request: a refreshStates request is held open.
                new Thread(() => Handle(context)) { IsBackground = true }.Start();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                if (!Authorized(request.Headers["Authorization"]))
                {
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"fibaro\"");
                    Reply(response, 401, new JObject { ["type"] = "ERROR", ["reason"] = "Unauthorized" });
                    return;
                }

                var path = request.Url.AbsolutePath.Trim('/').Split('/');
                if (request.HttpMethod == "GET" && path.SequenceEqual(new[] { "api", "devices" }))
                {
                    lock (mLock)
                    {
                        Reply(response, 200, new JArray(mDevices));
                    }
                }
                else if (request.HttpMethod == "GET" && path.SequenceEqual(new[] { "api", "refreshStates" }))
                {
                    Reply(response, 200, RefreshStates(request.QueryString["last"]));
                }
                else if (request.HttpMethod == "POST" && path.Length == 5 && path[0] == "api" && path[1] == "devices" && path[3] == "action"
                    && int.TryParse(path[2], out var id))
                {
                    string body;
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }

                    var args = string.IsNullOrWhiteSpace(body) ? new JArray() : (JArray)JObject.Parse(body)["args"] ?? new JArray();
                    if (!Act(id, path[4], args))
                    {
                        Reply(response, 404, new JObject { ["type"] = "ERROR", ["reason"] = "Device not found" });
                        return;
                    }

                    Reply(response, 202, new JObject { ["endTimestampMillis"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["message"] = "Accepted" });
                }
                else
                {
                    Reply(response, 404, new JObject { ["type"] = "ERROR", ["reason"] = "Not found" });
                }
            }
            catch (Exception ex)
            {
                Reply(response, 500, new JObject { ["type"] = "ERROR", ["reason"] = ex.Message });
            }
        }

        private bool Authorized(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())) == UserName + ":" + Password;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>Without last: the current number. With last: what was queued after it, waiting up to HoldMs.</summary>
        private JObject RefreshStates(string lastText)
        {
            lock (mLock)
            {
                if (int.TryParse(lastText, out var last))
                {
                    var end = DateTime.UtcNow.AddMilliseconds(HoldMs);
                    while (mLast <= last && DateTime.UtcNow < end)
                    {
                        Monitor.Wait(mLock, end - DateTime.UtcNow);
                    }
                }
                else
                {
                    last = mLast;
                }

                var queued = mQueue.Where(x => x.Number > last).ToList();
                return new JObject
                {
                    ["status"] = "IDLE",
                    ["last"] = mLast,
                    ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    ["changes"] = new JArray(queued.Where(x => x.Change != null).Select(x => x.Change)),
                    ["events"] = new JArray(queued.Where(x => x.Event != null).Select(x => x.Event)),
                };
            }
        }

        /// <summary>Applies an action to the device; false when there is no such device.</summary>
        private bool Act(int id, string action, JArray args)
        {
            string text;
            lock (mLock)
            {
                var device = Find(id);
                if (device == null)
                {
                    return false;
                }

                text = id + " " + action + " " + args.ToString(Newtonsoft.Json.Formatting.None);
                mActions.Add(text);
                var value = device["properties"]["value"];
                // Binary devices hold true/false, level devices 0..99.
                var binary = value == null || value.Type == JTokenType.Boolean || value.ToString() == "true" || value.ToString() == "false";
                var first = args.Count > 0 ? args[0] : null;
                switch (action)
                {
                    case "turnOn":
                    case "open":
                        SetProperty(device, "value", binary ? (JToken)true : 99);
                        break;
                    case "turnOff":
                    case "close":
                        SetProperty(device, "value", binary ? (JToken)false : 0);
                        break;
                    case "secure":
                    case "unsecure":
                        SetProperty(device, "value", action == "secure");
                        break;
                    case "setValue":
                    case "setTargetLevel":
                        SetProperty(device, "value", first);
                        break;
                    case "setBrightness":
                        SetProperty(device, "brightness", first);
                        break;
                    case "setColor":
                        var color = string.Join(",", args.Select(x => x.ToString()));
                        SetProperty(device, "color", color);
                        SetProperty(device, "lastColorSet", color);
                        break;
                    case "setThermostatMode":
                        SetProperty(device, "thermostatMode", first);
                        break;
                    case "setHeatingThermostatSetpoint":
                        SetProperty(device, "heatingThermostatSetpoint", first);
                        break;
                }
            }

            ActionReceived?.Invoke(text);
            return true;
        }

        private JObject Find(int id)
        {
            return mDevices.FirstOrDefault(x => (int)x["id"] == id);
        }

        /// <summary>Sets a property and queues the change when the value differs (called under the lock).</summary>
        private void SetProperty(JObject device, string name, JToken value)
        {
            if (device == null || value == null)
            {
                return;
            }

            var properties = (JObject)device["properties"];
            if (JToken.DeepEquals(properties[name], value))
            {
                return;
            }

            properties[name] = value;
            Enqueue(new JObject { ["id"] = device["id"], [name] = value }, null);
        }

        private void Enqueue(JObject change, JObject @event)
        {
            mLast++;
            mQueue.Add((mLast, change, @event));
            Monitor.PulseAll(mLock);
        }

        private static void Reply(HttpListenerResponse response, int status, JToken body)
        {
            try
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None));
                response.StatusCode = status;
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }
    }
}
