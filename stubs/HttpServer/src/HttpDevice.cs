// Stand-in for: a device with an HTTP/JSON interface, reached by 020 RenriLia.Http (BasicHttp's commands).
// What it does: listens on http://127.0.0.1:<port>/, records every request (method, path, headers, body),
// checks HTTP Basic authentication when a user is set (401 with a Basic challenge otherwise), and keeps one
// JSON object per path: POST, PUT and PATCH merge the JSON object they carry into it, GET and HEAD read it,
// DELETE removes it. Every answer is the path's object as JSON (404 for a path with none, 400 for a body
// that is not a JSON object).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HttpServer.StandIn
{
    /// <summary>One request as the stand-in received it.</summary>
    public sealed class RecordedRequest
    {
        public string Method { get; set; }
        public string Path { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public string Body { get; set; }
    }

    /// <summary>The HTTP stand-in: an HttpListener on 127.0.0.1 holding a JSON object per path.</summary>
    public sealed class HttpDevice : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private readonly Dictionary<string, JObject> mState = new Dictionary<string, JObject>();
        private readonly List<RecordedRequest> mRequests = new List<RecordedRequest>();
        private readonly object mLock = new object();

        public HttpDevice(int port, string user = null, string password = null)
        {
            Port = port;
            User = user;
            Password = password;
            mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public int Port { get; }

        /// <summary>User Basic authentication asks for; null lets every request in.</summary>
        public string User { get; }

        public string Password { get; }

        /// <summary>Every request received, in order.</summary>
        public RecordedRequest[] Requests
        {
            get
            {
                lock (mLock)
                {
                    return mRequests.ToArray();
                }
            }
        }

        /// <summary>The JSON object kept for a path ("/api/state"); null when none.</summary>
        public JObject GetState(string path)
        {
            lock (mLock)
            {
                return mState.TryGetValue(path, out var state) ? (JObject)state.DeepClone() : null;
            }
        }

        /// <summary>Raised for every request received.</summary>
        public event Action<RecordedRequest> RequestReceived;

        public void Start()
        {
            mListener.Start();
            Task.Run(AcceptLoopAsync);
        }

        private async Task AcceptLoopAsync()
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

                try
                {
                    Handle(context);
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            var recorded = new RecordedRequest
            {
                Method = request.HttpMethod,
                Path = request.Url.AbsolutePath,
                Headers = request.Headers.AllKeys.ToDictionary(k => k, k => request.Headers[k], StringComparer.OrdinalIgnoreCase),
                Body = body,
            };
            lock (mLock)
            {
                mRequests.Add(recorded);
            }

            RequestReceived?.Invoke(recorded);

            var response = context.Response;
            if (User != null && !Authorized(recorded.Headers))
            {
                response.AddHeader("WWW-Authenticate", "Basic realm=\"stand-in\"");
                Reply(response, 401, "{\"error\":\"unauthorized\"}");
                return;
            }

            int status;
            string answer;
            lock (mLock)
            {
                (status, answer) = Apply(recorded);
            }

            Reply(response, status, request.HttpMethod == "HEAD" ? null : answer);
        }

        private bool Authorized(Dictionary<string, string> headers)
        {
            if (!headers.TryGetValue("Authorization", out var value) || !value.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(value.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return false;
            }

            return pair == User + ":" + Password;
        }

        private (int, string) Apply(RecordedRequest request)
        {
            mState.TryGetValue(request.Path, out var state);
            switch (request.Method)
            {
                case "POST":
                case "PUT":
                case "PATCH":
                    JObject posted;
                    try
                    {
                        posted = JObject.Parse(request.Body);
                    }
                    catch (JsonException ex)
                    {
                        return (400, new JObject { ["error"] = ex.Message }.ToString(Formatting.None));
                    }

                    if (state == null || request.Method == "PUT")
                    {
                        state = new JObject();
                        mState[request.Path] = state;
                    }

                    state.Merge(posted);
                    return (200, state.ToString(Formatting.None));
                case "DELETE":
                    return mState.Remove(request.Path) ? (200, state.ToString(Formatting.None)) : (404, "{}");
                default:
                    return state != null ? (200, state.ToString(Formatting.None)) : (404, "{}");
            }
        }

        private static void Reply(HttpListenerResponse response, int status, string json)
        {
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            var bytes = Encoding.UTF8.GetBytes(json ?? "");
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        public void Dispose()
        {
            if (mListener.IsListening)
            {
                mListener.Stop();
            }

            mListener.Close();
        }
    }
}
