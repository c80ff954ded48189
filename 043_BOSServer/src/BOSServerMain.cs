using System.Threading.Tasks;
using BOSCommon.Helpers.Instance;

namespace BOSServer
{
    /// <summary>
    /// What BOSService starts: Load() when the service starts, Close() when it stops or the
    /// machine shuts down. The data folder is GlobalVariables.ApplicationDataPath (BOS_DATA_DIR)
    /// and the ports are those of PortSettings.json in it.
    /// </summary>
    public class BOSServerMain
    {
        /// <summary>The running server; null before Load and after Close.</summary>
        public Server Server { get; private set; }

        /// <summary>
        /// Address the HTTP listener binds to: "+" (every address) by default; a test sets
        /// "127.0.0.1".
        /// </summary>
        public string ListenHost { get; set; } = "+";

        /// <summary>
        /// Starts the server: opens or creates the configuration, runs its nodes and the HTTP
        /// listener. Returns when the configuration runs.
        /// </summary>
        public void Load()
        {
            Server = new Server { ListenHost = ListenHost };
            // Run off the caller's synchronisation context, so the nodes' awaits can't wait for the blocked caller.
            Server server = Server;
            try
            {
                Task.Run(() => server.StartAsync()).GetAwaiter().GetResult();
            }
            catch
            {
                // A failed start has already stopped what it started.
                Server = null;
                BOSServerInstance.Server = null;
                throw;
            }
        }

        /// <summary>
        /// Stops the nodes and the listener and saves the configuration.
        /// </summary>
        public void Close()
        {
            if (Server == null)
            {
                return;
            }

            Server server = Server;
            Task.Run(() => server.StopAsync()).GetAwaiter().GetResult();
            if (BOSServerInstance.Server == Server)
            {
                BOSServerInstance.Server = null;
            }

            Server = null;
        }
    }
}
