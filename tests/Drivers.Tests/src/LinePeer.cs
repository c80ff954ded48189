using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Drivers.Tests
{
    /// <summary>
    /// A TCP peer on 127.0.0.1 (free port) that reads lines ended by LF and answers each through
    /// <see cref="Reply"/>; it records the lines, the sessions, and can drop its clients.
    /// </summary>
    public sealed class LinePeer : IDisposable
    {
        private readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private volatile bool mRunning = true;

        public LinePeer()
        {
            mListener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)mListener.LocalEndpoint).Port;

        /// <summary>Answer for a line (without LF); null sends nothing.</summary>
        public Func<string, string> Reply { get; set; } = line => "ACK " + line + "\n";

        public BlockingCollection<(string Line, DateTime Time)> Lines { get; } = new BlockingCollection<(string, DateTime)>();

        public int Sessions;

        public void Send(string text)
        {
            lock (mClients)
            {
                foreach (var client in mClients)
                {
                    var bytes = Encoding.ASCII.GetBytes(text);
                    client.GetStream().Write(bytes, 0, bytes.Length);
                }
            }
        }

        public void DropClients()
        {
            lock (mClients)
            {
                foreach (var client in mClients)
                {
                    client.Close();
                }

                mClients.Clear();
            }
        }

        public (string Line, DateTime Time) NextLine(int timeoutMs = 10000)
        {
            if (!Lines.TryTake(out var item, timeoutMs))
            {
                throw new TimeoutException("No line from the driver.");
            }

            return item;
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

                lock (mClients)
                {
                    mClients.Add(client);
                }

                Interlocked.Increment(ref Sessions);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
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
                    while ((end = text.ToString().IndexOf('\n')) >= 0)
                    {
                        var line = text.ToString(0, end);
                        text.Remove(0, end + 1);
                        Lines.Add((line, DateTime.UtcNow));
                        var reply = Reply(line);
                        if (reply != null)
                        {
                            var bytes = Encoding.ASCII.GetBytes(reply);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The session ends with its socket.
            }
        }
    }
}
