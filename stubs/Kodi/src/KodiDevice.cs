// Stand-in for: a Kodi media center, reached by 014 RenriLia.XBMC.
// What it does: answers JSON-RPC 2.0 requests POSTed to /jsonrpc on its HTTP port (HTTP basic auth: a
// request without the right user and password gets 401 with a Basic challenge), runs them on the
// player/volume/playlist/library state kept by KodiMediaCenter, and pushes the notifications that state
// change raises (Player.OnPlay, Application.OnVolumeChanged, Playlist.OnAdd, ...) to every client of its
// TCP notification socket (9090 by default), one JSON object each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Kodi.StandIn
{
    /// <summary>
    /// The Kodi stand-in: an HTTP JSON-RPC endpoint and a TCP notification socket on one address.
    /// </summary>
    public sealed class KodiDevice : IDisposable
    {
        private readonly HttpListener mHttp = new HttpListener();
        private readonly TcpListener mTcp;
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private readonly object mLock = new object();
        private volatile bool mRunning;

        public KodiDevice(IPAddress address, int tcpPort = 9090, string user = "kodi", string password = "kodi")
        {
            User = user;
            Password = password;
            mTcp = new TcpListener(address, tcpPort);
            var probe = new TcpListener(address, 0);
            probe.Start();
            HttpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            mHttp.Prefixes.Add("http://" + address + ":" + HttpPort + "/");
            Kodi = new KodiMediaCenter(Notify);
        }

        public string User { get; }

        public string Password { get; }

        /// <summary>The HTTP port of the JSON-RPC endpoint (a free one, picked at construction).</summary>
        public int HttpPort { get; }

        /// <summary>The media center's state and the methods that change it.</summary>
        public KodiMediaCenter Kodi { get; }

        /// <summary>Requests refused for a wrong or missing user/password.</summary>
        public int Refused { get; private set; }

        /// <summary>Clients on the notification socket.</summary>
        public int Listeners
        {
            get
            {
                lock (mLock)
                {
                    return mClients.Count;
                }
            }
        }

        public void Start()
        {
            mRunning = true;
            mTcp.Start();
            mHttp.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "Kodi notifications" }.Start();
            new Thread(HttpLoop) { IsBackground = true, Name = "Kodi jsonrpc" }.Start();
        }

        public void Dispose()
        {
            mRunning = false;
            mTcp.Stop();
            mHttp.Close();
            lock (mLock)
            {
                mClients.ForEach(c => c.Close());
                mClients.Clear();
            }
        }

        private void AcceptLoop()
        {
            while (mRunning)
            {
                try
                {
                    var client = mTcp.AcceptTcpClient();
                    lock (mLock)
                    {
                        mClients.Add(client);
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private void HttpLoop()
        {
            while (mRunning)
            {
                HttpListenerContext context;
                try
                {
                    context = mHttp.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                if (!Authorized(context.Request.Headers["Authorization"]))
                {
                    lock (mLock)
                    {
                        Refused++;
                    }

                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"Kodi\"");
                    response.Close();
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                var reply = context.Request.Url.AbsolutePath == "/jsonrpc" && context.Request.HttpMethod == "POST"
                    ? Kodi.Handle(body)
                    : null;
                if (reply == null)
                {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }

                var bytes = Encoding.UTF8.GetBytes(reply);
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                response.Abort();
            }
        }

        private bool Authorized(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            return pair == User + ":" + Password;
        }

        /// <summary>Sends a notification to every client of the TCP socket.</summary>
        private void Notify(string method, JObject data)
        {
            var message = new JObject
            {
                ["jsonrpc"] = "2.0",
                ["method"] = method,
                ["params"] = new JObject { ["data"] = data, ["sender"] = "xbmc" }
            };
            var bytes = Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None));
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
                        client.Close();
                    }
                }
            }
        }
    }
}
