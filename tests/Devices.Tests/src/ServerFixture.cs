using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BOSCommon.Helpers.Instance;
using BOSServer;
using BOSServer.Helpers;

namespace Devices.Tests
{
    /// <summary>
    /// A server (BOSServerMain, as BOSService runs it) on a temporary data folder (BOS_DATA_DIR)
    /// listening on a free loopback port; <see cref="Restart"/> closes it (saving the tree) and
    /// loads it again, as after a configuration change.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "bos-devices-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("BOS_DATA_DIR", Folder);
            File.WriteAllText(Path.Combine(Folder, PortSettings.FileName), "{ \"HttpPort\": " + FreeTcpPort() + ", \"HttpsPort\": " + FreeTcpPort() + " }");
            Main = new BOSServerMain { ListenHost = "127.0.0.1" };
            Main.Load();
        }

        public string Folder { get; }

        public BOSServerMain Main { get; private set; }

        public BOSCommon.Node.Common.NodeHost Root => Main.Server.Root;

        public BOSCommon.Node.Common.NodeHost Devices => Root.GetNode("Devices");

        public void Restart()
        {
            Main.Close();
            Main = new BOSServerMain { ListenHost = "127.0.0.1" };
            Main.Load();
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

        public static int FreeTcpPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
