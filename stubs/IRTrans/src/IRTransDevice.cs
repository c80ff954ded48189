// Stand-in for: an IRTrans network IR transmitter (LAN module), reached by 029 RenriLia.IRTrans over TCP.
// What it does: listens on address:port (21000 by default), expects the "ASCI" prefix that switches a
// session to the ASCII protocol, answers "Asnd remote,command" with "RESULT OK" (or "RESULT ERROR ..." for a
// remote it does not know) and "Aver" with a VERSION line, and reports an IR code "received" from a remote
// control as "RCV_COM remote,command" to every connected client. Replies end with a line feed.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace IRTrans.StandIn
{
    /// <summary>
    /// The IRTrans stand-in: a TCP server holding a database of remotes and their commands.
    /// </summary>
    public sealed class IRTransDevice : IDisposable
    {
        private readonly TcpListener mListener;
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private readonly List<string> mSent = new List<string>();
        private readonly object mLock = new object();
        private volatile bool mRunning;

        /// <summary>Remotes the database knows; null means every remote is known.</summary>
        public HashSet<string> KnownRemotes { get; set; }

        /// <summary>When true, commands get no reply (lets a client's acknowledgement time out).</summary>
        public bool Silent { get; set; }

        /// <summary>Number of TCP sessions accepted so far.</summary>
        public int Connections { get; private set; }

        public IRTransDevice(IPAddress address, int port = 21000)
        {
            mListener = new TcpListener(address, port);
        }

        public int Port => ((IPEndPoint)mListener.LocalEndpoint).Port;

        /// <summary>"remote,command" of every IR code sent, in order.</summary>
        public string[] SentCodes
        {
            get
            {
                lock (mLock)
                {
                    return mSent.ToArray();
                }
            }
        }

        /// <summary>Raised with "remote,command" for every IR code sent.</summary>
        public event Action<string> CodeSent;

        public void Start()
        {
            mListener.Start();
            mRunning = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "IRTrans accept" }.Start();
        }

        /// <summary>Reports an IR code as if a remote control was pressed in front of the device.</summary>
        public void Receive(string remote, string command)
        {
            Broadcast("RCV_COM " + remote + "," + command + "\n");
        }

        /// <summary>Closes every open session (the device "drops" its clients).</summary>
        public void DropClients()
        {
            lock (mLock)
            {
                foreach (var client in mClients)
                {
                    client.Close();
                }

                mClients.Clear();
            }
        }

        public void Dispose()
        {
            mRunning = false;
            mListener.Stop();
            DropClients();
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
                    Connections++;
                }

                new Thread(() => Serve(client)) { IsBackground = true, Name = "IRTrans session" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var text = new StringBuilder();
            var ascii = false;
            var buffer = new byte[1024];
            try
            {
                var stream = client.GetStream();
                while (true)
                {
                    var read = stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        break;
                    }

                    text.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    if (!ascii)
                    {
                        if (text.Length < 4)
                        {
                            continue;
                        }

                        // A session starts in binary mode; "ASCI" switches it to the text protocol.
                        ascii = text.ToString(0, 4) == "ASCI";
                        text.Remove(0, 4);
                        if (!ascii)
                        {
                            break;
                        }
                    }

                    int end;
                    while ((end = text.ToString().IndexOfAny(new[] { '\r', '\n', '\f' })) >= 0)
                    {
                        var line = text.ToString(0, end).Trim();
                        text.Remove(0, end + 1);
                        if (line.Length > 0)
                        {
                            var reply = Handle(line);
                            if (reply != null && !Silent)
                            {
                                Write(client, reply);
                            }
                        }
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
            if (line.StartsWith("Asnd ", StringComparison.Ordinal))
            {
                var code = line.Substring(5);
                var parts = code.Split(',');
                if (parts.Length < 2 || (KnownRemotes != null && !KnownRemotes.Contains(parts[0])))
                {
                    return "RESULT ERROR Unknown remote " + parts[0] + "\n";
                }

                lock (mLock)
                {
                    mSent.Add(code);
                }

                CodeSent?.Invoke(code);
                return "RESULT OK\n";
            }

            if (line == "Aver")
            {
                return "VERSION IRTrans stand-in 1.0\n";
            }

            return "RESULT ERROR Unknown command\n";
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
                client.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                // A dropped client misses the line.
            }
        }
    }
}
