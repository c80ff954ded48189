using System;
using BOSServer;
using BOSServer.Tests;

namespace Devices.Tests
{
    /// <summary>
    /// A server (BOSServerMain, as BOSService runs it) on a temporary data folder with free loopback
    /// ports (the server tests' TestDataFolder); <see cref="Restart"/> closes it, saving the tree,
    /// and loads it again, as after a configuration change.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly TestDataFolder mData = new TestDataFolder();

        public ServerFixture()
        {
            // HTTP stand-ins (127.0.0.1, Kodi on 127.0.0.14) are reached directly; anything else goes to TestDataFolder's closed proxy.
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,127.0.0.14");
            Main = mData.Start();
        }

        public BOSServerMain Main { get; private set; }

        public BOSCommon.Node.Common.NodeHost Devices => Main.Server.Root.GetNode("Devices");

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
