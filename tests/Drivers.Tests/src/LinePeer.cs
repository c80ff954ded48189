/*
 * Acts as the scripted other end for driver tests: a BOSTcpServer started on port 0 whose
 * BeginReceive runs one session per connection and splits incoming ASCII at LF. Each line is
 * queued in Lines with its UTC arrival time for the test thread to take through NextLine. It is
 * answered through Reply on the same stream. mClients and Sessions let tests break and count
 * connections. Dispose stops listening before closing the sockets still open.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BOSCommon.Drivers;

namespace Drivers.Tests
{
    /// <summary>
    /// A TCP peer (the framework's BOSTcpServer on a free port) that reads lines ended by LF and
    /// answers each through <see cref="Reply"/>; it records the lines and the sessions, and can drop
    /// its clients.
    /// </summary>
    public sealed class LinePeer : BOSTcpServer, IDisposable
    {
        /// <summary>
        /// Session threads and DropClients both use this list, so every access takes its lock.
        /// Clients are removed only by DropClients, never when their session ends.
        /// </summary>
        private readonly List<TcpClient> mClients = new List<TcpClient>();

        public LinePeer()
            : base(null, 0)
        {
            StartServer();
        }

        /// <summary>Answer for a line (without LF); null sends nothing.</summary>
        public Func<string, string> Reply { get; set; } = line => "ACK " + line + "\n";

        public BlockingCollection<(string Line, DateTime Time)> Lines { get; } = new BlockingCollection<(string, DateTime)>();

        /// <summary>
        /// Raised atomically once per accepted connection, so each reconnect by a driver adds one.
        /// </summary>
        public int Sessions;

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

        /// <summary>
        /// Waits up to timeoutMs and throws instead of returning an empty item, so a silent driver
        /// fails the test.
        /// </summary>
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
            StopServer();
            DropClients();
        }

        public override void BeginReceive(NetworkStream stream, TcpClient client)
        {
            lock (mClients)
            {
                mClients.Add(client);
            }

            Interlocked.Increment(ref Sessions);
            var text = new StringBuilder();
            var buffer = new byte[1024];
            try
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    text.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    int end;
                    // A read can hold several lines or only part of one. Each complete line is cut
                    // off, and the remainder waits in text for the next read. For example, a, LF,
                    // b yields the line a and keeps b.
                    while ((end = text.ToString().IndexOf('\n')) >= 0)
                    {
                        var line = text.ToString(0, end);
                        text.Remove(0, end + 1);
                        // The line is recorded before Reply runs, so the test sees it even if
                        // Reply throws and ends the session.
                        Lines.Add((line, DateTime.UtcNow));
                        var reply = Reply(line);
                        if (reply != null)
                        {
                            Send(stream, Encoding.ASCII.GetBytes(reply));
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
