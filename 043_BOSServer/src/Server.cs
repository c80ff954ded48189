using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Helpers.Instance;
using BOSCommon.Helpers.Translations;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Translations;
using BOSServer.Helpers;
using BOSServer.Web;

namespace BOSServer
{
    /// <summary>
    /// The running server as the nodes see it (IBOSServer): it loads the configuration tree from
    /// the data folder (or creates a new one whose root is DorroFen.Building), runs the nodes'
    /// lifecycle, ticks them every minute, answers the HTTP listener and saves the tree on stop.
    /// </summary>
    public partial class Server : IBOSServer
    {
        private readonly object mStopLock = new object();
        private WebServer mWebServer;
        private TlsForwarder mTlsForwarder;
        private X509Certificate2 mCertificate;
        private IConfigurationTranslator mTranslator;
        private Timer mMinuteTimer;
        private DateTime mLastTick;
        private Task mStopTask;

        /// <summary>
        /// The root of the running configuration tree (DorroFen.Building).
        /// </summary>
        public NodeHost Root { get; private set; }

        /// <summary>
        /// True when Load created a new configuration instead of opening a stored one.
        /// </summary>
        public bool CreatedNew { get; private set; }

        /// <summary>
        /// Address the HTTP listener binds to: "+" for every address, or e.g. "127.0.0.1".
        /// </summary>
        public string ListenHost { get; set; } = "+";

        /// <summary>
        /// The port the HTTP listener serves, as read from PortSettings at start.
        /// </summary>
        public int HttpPort { get; private set; }

        /// <summary>
        /// The https port from PortSettings: TLS with the server certificate, passed on to the
        /// HTTP listener.
        /// </summary>
        public int HttpsPort { get; private set; }

        /// <summary>True once every node of the configuration has been started.</summary>
        public bool Started { get; private set; }

        /// <summary>Set while the configuration is loaded or the server goes down; logins are answered "ConfigurationLoading".</summary>
        public bool ConfigurationLoading { get; set; } = true;

        public string GetAppDataDir()
        {
            return GlobalVariables.ApplicationDataPath;
        }

        /// <summary>
        /// Starts the server: services, the HTTP listener (it answers "ConfigurationLoading" until
        /// the tree runs), then the configuration tree and its lifecycle, then the minute tick.
        /// </summary>
        public async Task StartAsync()
        {
            ConfigurationLoading = true;
            BOSServerInstance.Server = this;
            StartServices();

            (int httpPort, int httpsPort) = await PortSettings.ReadOrCreateAsync().ConfigureAwait(false);
            HttpPort = httpPort;
            HttpsPort = httpsPort;
            ConfigService configService = new ConfigService(this);
            mWebServer = new WebServer(ListenHost, HttpPort, context => HandleRequestAsync(configService, context), (ex, text) => Exception(ex, text));
            mWebServer.Start();
            Console("Listening on " + mWebServer.Prefix);

            try
            {
                mCertificate = ServerCertificate.LoadOrCreate(GetAppDataDir());
                mTlsForwarder = new TlsForwarder(ListenHost, HttpsPort, HttpPort, mCertificate, (ex, text) => Exception(ex, text));
                mTlsForwarder.Start();
                Console("Listening on https://" + ListenHost + ":" + HttpsPort + "/");

                PluginLoader.LoadFolder(Path.GetDirectoryName(typeof(Server).Assembly.Location), ex => Exception(ex, "Plug-in not loaded."));
                BosSerializer.UnresolvedNodeType = typeof(DorroFen.EmptyNode);
                await LoadAndStartTreeAsync().ConfigureAwait(false);

                if (CreatedNew)
                {
                    // A new configuration is stored at once, so it is there even if the server is not stopped cleanly.
                    Save();
                }
            }
            catch (Exception)
            {
                // A configuration that can't be loaded is left as it is on disk; the listener goes down with the failed start.
                mTlsForwarder?.Stop();
                mWebServer.Stop();
                StopServices();
                throw;
            }

            mLastTick = DateTime.Now;
            mMinuteTimer = new Timer(_ => OnMinuteTimer(), null, UntilNextMinute(), Timeout.InfiniteTimeSpan);
            RefreshLicenseInBackground();
            Console("Configuration started.");
        }

        /// <summary>
        /// Stops the nodes (OnStopAsync), the minute tick and the HTTP listener, then saves the
        /// tree. A second call waits for the first.
        /// </summary>
        public Task StopAsync()
        {
            lock (mStopLock)
            {
                if (mStopTask == null)
                {
                    mStopTask = StopCoreAsync();
                }

                return mStopTask;
            }
        }

        private async Task StopCoreAsync()
        {
            ConfigurationLoading = true;
            mMinuteTimer?.Dispose();
            mMinuteTimer = null;

            if (Root != null)
            {
                await Root.StopTreeAsync().ConfigureAwait(false);
            }

            Started = false;
            mTlsForwarder?.Stop();
            mWebServer?.Stop();
            mSessions.Clear();

            if (Root != null)
            {
                Save();
            }

            if (mTranslator != null && Translator.Source == mTranslator)
            {
                Translator.Source = null;
            }

            StopServices();
            Console("Server stopped.");
        }

        /// <summary>
        /// Writes the tree to the configuration file: first to a temporary file beside it, which
        /// then replaces the old one, so a failed write leaves the last configuration intact.
        /// </summary>
        public void Save()
        {
            string file = ServerPaths.ConfigurationFile;
            string temp = file + ".tmp";
            Directory.CreateDirectory(Path.GetDirectoryName(file));

            using (FileStream stream = new FileStream(temp, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                BosSerializer.SerializeStream(Root, stream);
            }

            if (File.Exists(file))
            {
                File.Replace(temp, file, null);
            }
            else
            {
                File.Move(temp, file);
            }
        }

        /// <summary>Loads (or creates) the tree, starts its nodes and lets logins in (at the start and after a restore).</summary>
        private async Task LoadAndStartTreeAsync()
        {
            Root = LoadOrCreateTree();
            // Texts are translated by the building's Translations node.
            mTranslator = Root.Select(host => host.NodeObject).OfType<IConfigurationTranslator>().FirstOrDefault();
            Translator.Source = mTranslator;

            await Root.StartTreeAsync().ConfigureAwait(false);
            (Root.NodeObject as IBuilding)?.SetStarted();
            Started = true;
            ConfigurationLoading = false;
        }

        /// <summary>
        /// Opens the stored configuration, or creates a new one when there is none.
        /// </summary>
        private NodeHost LoadOrCreateTree()
        {
            string file = ServerPaths.ConfigurationFile;
            if (File.Exists(file))
            {
                NodeHost root;
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    root = BosSerializer.DeserializeStream<NodeHost>(stream);
                }

                root.SetAsRoot(this, ServerPaths.BuildingFolder);
                CreatedNew = false;
                Console("Configuration loaded from " + file);
                return root;
            }

            CreatedNew = true;
            Console("No configuration in " + file + ", creating a new one.");
            return DefaultTree.Create(this, ServerPaths.BuildingFolder);
        }

        private void OnMinuteTimer()
        {
            try
            {
                DateTime now = DateTime.Now;
                if (now < mLastTick)
                {
                    Root.ClockSentBackInTimeTree(now);
                }

                mLastTick = now;
                Root.MinuteTickTree(now);
                RunAutoSpeedTest(now);
            }
            catch (Exception ex)
            {
                Exception(ex, "Error in minute tick.");
            }
            finally
            {
                // Re-armed for the next whole minute, so the tick does not drift.
                try
                {
                    mMinuteTimer?.Change(UntilNextMinute(), Timeout.InfiniteTimeSpan);
                }
                catch (ObjectDisposedException)
                {
                    // Stopped meanwhile.
                }
            }
        }

        private static TimeSpan UntilNextMinute()
        {
            DateTime now = DateTime.Now;
            DateTime next = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, now.Kind).AddMinutes(1);
            return next - now;
        }
    }
}
