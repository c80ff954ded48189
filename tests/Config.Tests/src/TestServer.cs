using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BOSCommon.Helpers.Instance;
using BOSServer;
using BOSServer.Helpers;

namespace Config.Tests
{
    /// <summary>
    /// A temporary data folder (BOS_DATA_DIR) with a PortSettings.json of a free loopback port,
    /// and the server (BOSServerMain) started on it on 127.0.0.1; Restart stops it (saving the
    /// tree) and starts it again on the same folder. The folder is removed on dispose.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        public TestServer()
        {
            Folder = Path.Combine(Path.GetTempPath(), "bos-config-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("BOS_DATA_DIR", Folder);
            HttpPort = FreePort();
            File.WriteAllText(Path.Combine(Folder, PortSettings.FileName), "{ \"HttpPort\": " + HttpPort + ", \"HttpsPort\": " + FreePort() + " }");
            Start();
        }

        public string Folder { get; }

        public int HttpPort { get; }

        public BOSServerMain Main { get; private set; }

        /// <summary>The running server's tree.</summary>
        public BOSCommon.Node.Common.NodeHost Root => Main.Server.Root;

        public void Start()
        {
            Main = new BOSServerMain { ListenHost = "127.0.0.1" };
            Main.Load();
        }

        /// <summary>Stops the server (it saves its tree) and starts it again from the data folder.</summary>
        public void Restart()
        {
            Main.Close();
            Start();
        }

        public void Dispose()
        {
            Main?.Close();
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

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
