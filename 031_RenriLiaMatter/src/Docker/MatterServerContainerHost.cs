/*
 * Wraps one Docker container that runs the Matter controller server for a MatterServer node. The
 * constructor builds the container configuration from the node's settings, which also prepares the
 * host data directory, and obtains a container handle from the server's Docker manager with the
 * log parser's WriteLog as the output callback. InitializeAsync, StartAsync, StopAsync and
 * WaitForHealthyAsync forward to that handle, log any exception through the node and return false
 * instead of throwing. StopAsync only stops the container once InitializeAsync has succeeded;
 * otherwise it reports success without touching it.
 */
using BOSCommon.Docker;
using BOSCommon.Helpers.Hardware;
using RenriLia.Matter;

namespace RenriLia.Matter.Docker
{
    /// <summary>
    /// Manages the lifetime of the matter.js Server Docker container used as the
    /// BOS Matter commissioning controller: init, start, stop and health-wait.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("linux")]
    public class MatterServerContainerHost
    {
        private const string DockerImageName = "matterjs-server";
        private const string DockerImageVersion = "1.4.0";

        /// <summary>
        /// Upstream matter.js Server image reference.
        /// </summary>
        private const string DockerImageSource = "ghcr.io/matter-js/matterjs-server:" + DockerImageVersion;
        /// <summary>
        /// Also used as the host directory name under the app data Docker folder, so DeleteHostData
        /// and EnsureHostDataPath both depend on it.
        /// </summary>
        private const string DockerContainerName = "bos-matter-controller";
        /// <summary>
        /// User and group IDs the container runs as; the chown calls in EnsureHostDataPath give the
        /// host directories to the same IDs so the process can write data and logs.
        /// </summary>
        private const string ContainerUser = "1000:1000";
        private const string LogSource = ClusterPreConstantStrings.DriverName;

        private readonly MatterServer _matterServer;
        private readonly IDockerContainer _container;
        /// <summary>
        /// Set only by InitializeAsync; while false, StopAsync skips the stop call.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="MatterServerContainerHost"/> class.
        /// </summary>
        /// <param name="matterServer">The <see cref="MatterServer"/> node backing this container.</param>
        public MatterServerContainerHost(MatterServer matterServer)
        {
            _matterServer = matterServer;

            // Each host gets its own parser, which keeps the pending log entry for this
            // container's output.
            MatterServerDockerLogParser parser = new(matterServer);
            DockerContainerConfig config = BuildMatterContainerConfig();
            // Building the config here runs EnsureHostDataPath, so directory creation and chown
            // happen when the host is constructed, not when the container starts.
            _container = _matterServer.Host.Server.DockerManager.GetContainer(config, LogSource, parser.WriteLog);
        }

        /// <summary>
        /// Initializes the Matter server container.
        /// </summary>
        /// <returns><see langword="true"/> if the container is ready to use, <see langword="false"/> on failure.</returns>
        public async Task<bool> InitializeAsync()
        {
            try
            {
                // Records the result so StopAsync knows whether there is a container to stop; an
                // exception leaves the earlier value unchanged.
                _initialized = await _container.InitializeAsync();
                return _initialized;
            }
            catch (Exception ex)
            {
                _matterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Error, LogSource, "Error initializing Matter server container.", ex);
                return false;
            }
        }

        public async Task<bool> StartAsync()
        {
            try
            {
                // Unlike StopAsync, this does not consult _initialized before calling the
                // container.
                await _container.StartAsync();
                return true;
            }
            catch (Exception ex)
            {
                _matterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Error, LogSource, "Error starting Matter server container.", ex);
                return false;
            }
        }

        public async Task<bool> StopAsync()
        {
            // Returning true when never initialized lets shutdown carry on as if the stop
            // succeeded.
            if (!_initialized)
            {
                return true;
            }

            try
            {
                await _container.StopAsync();
                return true;
            }
            catch (Exception ex)
            {
                _matterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Error, LogSource, "Error stopping Matter server container.", ex);
                return false;
            }
        }

        /// <summary>
        /// Waits until the Matter server container is healthy or the health timeout elapses.
        /// </summary>
        public async Task<bool> WaitForHealthyAsync(CancellationToken ct = default)
        {
            try
            {
                // Waits at most 16 minutes; any exception from the wait, including one caused by
                // cancelling ct, turns into a false result.
                await _container.WaitForHealthyAsync(TimeSpan.FromMinutes(16), ct);
                return true;
            }
            catch (Exception ex)
            {
                // Cancellation is an expected way out, so it is not logged as an error, though the
                // method still returns false.
                if (!ct.IsCancellationRequested)
                {
                    _matterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Error, LogSource, "Error waiting for Matter server container to become healthy.", ex);
                }
                return false;
            }
        }

        private DockerContainerConfig BuildMatterContainerConfig()
        {
            string hostDataPath = EnsureHostDataPath();

            // The log level is the enum member name in lower case, so a member named Debug becomes
            // debug; LOG_FILE points inside the /data mount, which maps to the data/logs directory
            // EnsureHostDataPath creates.
            Dictionary<string, string> envVars = new()
            {
                ["LOG_LEVEL"] = _matterServer.ServerLogLevel.ToString().ToLowerInvariant(),
                ["LISTEN_ADDRESS"] = "127.0.0.1",
                ["PORT"] = _matterServer.MatterServerPort.ToString(),
                ["DISABLE_DASHBOARD"] = "true",
                ["LOG_FILE"] = "/data/logs/matter-server.log",
                ["TZ"] = TimeZoneInfo.Local.Id,
                ["ENABLE_TIME_SYNC"] = _matterServer.EnableTimeSync ? "true" : "false",
                ["ENABLE_TEST_NET_DCL"] = _matterServer.EnableTestNetDCL ? "true" : "false"
            };

            return new DockerContainerConfig
            {
                ImageSource = DockerImageSource,
                ContainerName = DockerContainerName,
                DisplayName = "Matter server",
                User = ContainerUser,
                NetworkMode = "host",
                RestartPolicy = DockerRestartPolicy.UnlessStopped,
                BindMounts =
                [
                    new DockerBindMount { HostPath = hostDataPath, ContainerPath = "/data" }
                ],
                EnvironmentVariables = envVars
            };
        }

        /// <summary>
        /// Deletes the host data directory for the Matter server.
        /// </summary>
        public static void DeleteHostData()
        {
            // Removes the whole per-container directory, data included, recursively; does nothing
            // if it does not exist. Being static, it needs no host instance.
            string serverAppDataDir = BOSCommon.Helpers.Instance.BOSServerInstance.Server.GetAppDataDir();
            string hostPath = Path.Combine(serverAppDataDir, "Docker", DockerContainerName);
            if (Directory.Exists(hostPath))
                Directory.Delete(hostPath, true);
        }

        private static string EnsureHostDataPath()
        {
            string serverAppDataDir = BOSCommon.Helpers.Instance.BOSServerInstance.Server.GetAppDataDir();
            string dockerDir = Path.Combine(serverAppDataDir, "Docker");
            string hostPath = Path.Combine(dockerDir, DockerContainerName);
            string dataDir = Path.Combine(hostPath, "data");
            // CreateDirectory creates every missing parent, so this single call builds the Docker,
            // container, data and logs directories as needed.
            Directory.CreateDirectory(Path.Combine(dataDir, "logs"));
            // The first chown is not recursive and covers only the Docker and container
            // directories; the second recursively covers everything under data. Both process
            // results are ignored.
            OS.StartProcessSync("chown", $"{ContainerUser} {dockerDir} {hostPath}", "");
            OS.StartProcessSync("chown", "-R 1000:1000 " + dataDir, "");
            // Returns the data directory, not the container directory, and that is what gets
            // mounted at /data.
            return dataDir;
        }
    }
}
