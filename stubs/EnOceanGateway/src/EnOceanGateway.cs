// Stand-in for: an EnOcean IP gateway (a TCP box with an EnOcean radio), reached by 040 RenriLia.EnOcean.
// What it does: listens on address:port and takes CR LF lines: "R" (answered "OK") and
// "W<id>:<type>=<value>" (a telegram sent from one of its own IDs: type P a rocker "AI"/"AO"/"BI"/"BO"/"CI"/
// "CO"/"DI"/"DO" pressed or "0" released, type 1 one byte, type 4 four bytes "b1,b2,b3,b4"), answered "OK",
// or "ERR <reason>" when malformed. It records every W command and keeps the actuators' state from them:
// the button an ID holds pressed, and the last position (I/O) of each ID and button.
// A telegram "received" from the EnOcean network goes to every client as "T<id>:<type>=<value>".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EnOceanGateway.StandIn
{
    /// <summary>
    /// The EnOcean gateway stand-in: a TCP line server.
    /// </summary>
    public sealed class EnOceanGateway : IDisposable
    {
        private readonly TcpListener mListener;
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private readonly List<string> mCommands = new List<string>();
        private readonly Dictionary<string, string> mPressed = new Dictionary<string, string>();
        private readonly Dictionary<string, bool> mPositions = new Dictionary<string, bool>();
        private readonly object mLock = new object();
        private volatile bool mRunning;

        public EnOceanGateway(IPAddress address, int port)
        {
            mListener = new TcpListener(address, port);
        }

        public int Port => ((IPEndPoint)mListener.LocalEndpoint).Port;

        /// <summary>Every accepted W command, as sent ("W&lt;id&gt;:&lt;type&gt;=&lt;value&gt;").</summary>
        public string[] Commands
        {
            get
            {
                lock (mLock)
                {
                    return mCommands.ToArray();
                }
            }
        }

        /// <summary>Raised with every accepted W command.</summary>
        public event Action<string> CommandReceived;

        /// <summary>The rocker button ("AI"...) the ID holds pressed; null when released.</summary>
        public string Pressed(string id)
        {
            lock (mLock)
            {
                return mPressed.TryGetValue(id, out var value) ? value : null;
            }
        }

        /// <summary>The last position of an ID's button ("A"...): true after I, false after O, null never pressed.</summary>
        public bool? Position(string id, char button)
        {
            lock (mLock)
            {
                return mPositions.TryGetValue(id + button, out var value) ? value : (bool?)null;
            }
        }

        public void Start()
        {
            mListener.Start();
            mRunning = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "EnOcean accept" }.Start();
        }

        /// <summary>Reports a telegram received from the EnOcean network, "&lt;id&gt;:&lt;type&gt;=&lt;value&gt;".</summary>
        public void Receive(string telegram)
        {
            Broadcast("T" + telegram + "\r\n");
        }

        public void Dispose()
        {
            mRunning = false;
            mListener.Stop();
            lock (mLock)
            {
                foreach (var client in mClients)
                {
                    client.Close();
                }

                mClients.Clear();
            }
        }

        private void AcceptLoop()
        {
            while (mRunning)
            {
                TcpClient client;
                try
                {
                    client = mListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                lock (mLock)
                {
                    mClients.Add(client);
                }

                new Thread(() => Serve(client)) { IsBackground = true, Name = "EnOcean session" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var text = new StringBuilder();
            var buffer = new byte[1024];
            try
            {
                var stream = client.GetStream();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    text.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    int end;
                    while ((end = text.ToString().IndexOf("\r\n", StringComparison.Ordinal)) >= 0)
                    {
                        var line = text.ToString(0, end);
                        text.Remove(0, end + 2);
                        Write(client, Handle(line) + "\r\n");
                    }
                }
            }
            catch (Exception)
            {
                // The session ends with its socket.
            }
            finally
            {
                lock (mLock)
                {
                    mClients.Remove(client);
                }

                client.Close();
            }
        }

        private string Handle(string line)
        {
            if (line == "R")
            {
                return "OK";
            }

            var colon = line.IndexOf(':');
            var equals = line.IndexOf('=');
            if (!line.StartsWith("W", StringComparison.Ordinal) || colon < 2 || equals != colon + 2)
            {
                return "ERR unknown command";
            }

            var id = line.Substring(1, colon - 1);
            var type = line[colon + 1];
            var value = line.Substring(equals + 1);
            lock (mLock)
            {
                if (type == 'P' && value == "0")
                {
                    mPressed.Remove(id);
                }
                else if (type == 'P' && value.Length == 2 && "ABCD".IndexOf(value[0]) >= 0 && "IO".IndexOf(value[1]) >= 0)
                {
                    mPressed[id] = value;
                    mPositions[id + value[0]] = value[1] == 'I';
                }
                else if (!(type == '1' && IsBytes(value, 1)) && !(type == '4' && IsBytes(value, 4)))
                {
                    return "ERR bad value";
                }

                mCommands.Add(line);
            }

            CommandReceived?.Invoke(line);
            return "OK";
        }

        private static bool IsBytes(string value, int count)
        {
            var parts = value.Split(',');
            return parts.Length == count && parts.All(x => byte.TryParse(x, out _));
        }

        private void Broadcast(string text)
        {
            TcpClient[] clients;
            lock (mLock)
            {
                clients = mClients.ToArray();
            }

            foreach (var client in clients)
            {
                Write(client, text);
            }
        }

        private static void Write(TcpClient client, string text)
        {
            try
            {
                var bytes = Encoding.ASCII.GetBytes(text);
                lock (client)
                {
                    client.GetStream().Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception)
            {
                // A dropped client misses the line.
            }
        }
    }
}
