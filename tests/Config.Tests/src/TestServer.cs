using System;
using BOSServer;
using BOSServer.Tests;

namespace Config.Tests
{
    /// <summary>
    /// The server (BOSServerMain) started on 127.0.0.1 on the server tests' temporary data folder
    /// (TestDataFolder: BOS_DATA_DIR and free loopback ports); Restart stops it (saving the tree)
    /// and starts it again on the same folder.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly TestDataFolder mData = new TestDataFolder();

        public TestServer()
        {
            // The data folder sends the nodes' web requests to a closed proxy; the configurator
            // reaches the server on the loopback address directly.
            System.Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
            Main = mData.Start();
        }

        public int HttpPort => mData.HttpPort;

        /// <summary>A free loopback port no server listens on (the data folder's unused https port).</summary>
        public int UnusedPort => mData.HttpsPort;

        public BOSServerMain Main { get; private set; }

        /// <summary>The running server's tree.</summary>
        public BOSCommon.Node.Common.NodeHost Root => Main.Server.Root;

        /// <summary>Stops the server (it saves its tree) and starts it again from the data folder.</summary>
        public void Restart()
        {
            Main.Close();
            Main = mData.Start();
        }

        public void Dispose()
        {
            Main?.Close();
            mData.Dispose();
        }
    }
}
