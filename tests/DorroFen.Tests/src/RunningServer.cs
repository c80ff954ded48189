using System;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using BOSServer;
using BOSServer.Tests;

namespace DorroFen.Tests
{
    /// <summary>
    /// The real server (BOSServerMain) on a temporary data folder and free loopback ports, with
    /// Building as the root; closed again on dispose.
    /// </summary>
    public sealed class RunningServer : IDisposable
    {
        public RunningServer()
        {
            Data = new TestDataFolder();

            // Loopback (the stand-ins) is reached directly; anything else goes to TestDataFolder's closed proxy.
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
            Main = Data.Start();
        }

        public TestDataFolder Data { get; }

        public BOSServerMain Main { get; private set; }

        public NodeHost Root => Main.Server.Root;

        /// <summary>Closes the server and starts it again on the same data folder (the tree is saved and loaded).</summary>
        public void Restart()
        {
            Main.Close();
            Main = Data.Start();
        }

        /// <summary>Waits up to <paramref name="seconds"/> for <paramref name="condition"/>.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }

                Thread.Sleep(50);
            }

            return true;
        }

        public void Dispose()
        {
            Main?.Close();
            Data.Dispose();
        }
    }
}
