using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using BOSCommon.Helpers.Instance;
using BOSServer.Helpers;

namespace BOSServer.Tests
{
    /// <summary>
    /// A temporary data folder (BOS_DATA_DIR) with a PortSettings.json of free loopback ports;
    /// servers started from it listen on 127.0.0.1 only. Removed again on dispose. Test clients
    /// talk to the server without a proxy.
    /// </summary>
    public sealed class TestDataFolder : IDisposable
    {
        public TestDataFolder()
        {
            Folder = Path.Combine(Path.GetTempPath(), "bos-server-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("BOS_DATA_DIR", Folder);

            // Web requests of the nodes (e.g. Sun's location guess) go to a closed loopback proxy,
            // so a test sends nothing off this machine.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + FreePort() + "/");
            // Multicast groups (the Jigsaw's KNX IP server joins 224.0.23.12) are joined on loopback.
            Environment.SetEnvironmentVariable("BOS_MULTICAST_ADDRESS", "127.0.0.1");

            HttpPort = FreePort();
            HttpsPort = FreePort();
            File.WriteAllText(Path.Combine(Folder, PortSettings.FileName), "{ \"HttpPort\": " + HttpPort + ", \"HttpsPort\": " + HttpsPort + " }");
        }

        public string Folder { get; }

        public int HttpPort { get; }

        public int HttpsPort { get; }

        public string BaseUrl => "http://127.0.0.1:" + HttpPort + "/";

        /// <summary>A client for the server's listener (no proxy, no cookie store).</summary>
        public HttpClient CreateClient()
        {
            return new HttpClient(new HttpClientHandler { UseProxy = false, UseCookies = false });
        }

        /// <summary>Starts a server on this folder, as BOSService does (Load).</summary>
        public BOSServerMain Start()
        {
            BOSServerMain main = new BOSServerMain { ListenHost = "127.0.0.1" };
            main.Load();
            return main;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("BOS_DATA_DIR", null);
            BOSServerInstance.Server = null;
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
                // A file still open; the temporary folder is left behind.
            }
        }

        /// <summary>
        /// A loopback port free now, below Linux's ephemeral range (32768-60999): a port the system handed out there could be
        /// taken by another test process's outgoing connection before the server binds it. Each port is handed out once.
        /// </summary>
        public static int FreePort()
        {
            lock (sHandedOut)
            {
                while (true)
                {
                    int port = sRandom.Next(20000, 32000);
                    if (!sHandedOut.Add(port))
                    {
                        continue;
                    }

                    try
                    {
                        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
                        listener.Start();
                        listener.Stop();
                        return port;
                    }
                    catch (SocketException)
                    {
                    }
                }
            }
        }

        private static readonly System.Collections.Generic.HashSet<int> sHandedOut = new System.Collections.Generic.HashSet<int>();
        private static readonly Random sRandom = new Random(Environment.TickCount ^ System.Diagnostics.Process.GetCurrentProcess().Id << 8);
    }
}
