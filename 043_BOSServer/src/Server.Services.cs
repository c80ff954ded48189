/*
 * Holds the state and lifetime of the server's services. StartServices creates the log store, the
 * cloud client, the network, hardware and Docker helpers, and reads ServerSettings.json;
 * StopServices unhooks the event handlers and disposes the cloud client. Most public members pass
 * calls straight to these objects, so they expect StartServices to have run. The log writers
 * tolerate a missing store through null checks, but the log queries and cloud calls don't.
 * Log-store and system-update events go on to the Building node whenever the root holds one. The
 * automatic speed test is scheduled through mNextSpeedTest and checked each time RunAutoSpeedTest
 * is given the current time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCommon.Cloud;
using BOSCommon.Docker;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Helpers.Instance;
using BOSCommon.Log;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using BOSCommon.ServiceRestart;
using BOSCommon.Services.Network;
using BOSServer.Helpers;
using DorroFen;
using Newtonsoft.Json;
using HardwareOS = BOSCommon.Helpers.Hardware.OS;

namespace BOSServer
{
    /// <summary>
    /// The server's services as IBOSServer gives them to the nodes: logs, the vendor cloud
    /// (licence, updates, relay), the operating system, hardware and network.
    /// </summary>
    public partial class Server
    {
        /// <summary>
        /// Stored in the application data folder, beside the Logs and Updates folders.
        /// </summary>
        private const string SettingsFileName = "ServerSettings.json";
        /// <summary>
        /// For example, if RunAutoSpeedTest is called at the right moments, a server started at
        /// 08:00 runs its first automatic test at 08:05 and its next one at 20:05 or later.
        /// </summary>
        private static readonly TimeSpan FirstSpeedTestDelay = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan SpeedTestInterval = TimeSpan.FromHours(12);

        private LogStore mLogStore;
        private BOSCloudClient mCloud;
        /// <summary>
        /// Starts as a default License2, so AccessID and License never read null before the first
        /// refresh.
        /// </summary>
        private License2 mLicense = new License2();
        private NetworkHelper mNetworkHelper;
        private NetworkSettingsManager mNetworkSettings;
        private HardwareInfo mHardwareInfo;
        private DockerManager mDockerManager;
        /// <summary>
        /// The initializer lets the auto-speed-test flag be read before StartServices replaces this
        /// with what ReadSettings returns.
        /// </summary>
        private ServerSettings mSettings = new ServerSettings();
        /// <summary>
        /// Local time of the next automatic speed test; RunAutoSpeedTest compares against it and
        /// moves it on by the interval.
        /// </summary>
        private DateTime mNextSpeedTest;

        /// <summary>Raw (DER) data of the https port's certificate; null before the start.</summary>
        public byte[] ServerCertificateData => mCertificate?.RawData;

        /// <summary>
        /// Order matters where one step relies on another: NetworkSettingsManager gets the
        /// NetworkHelper created just before it. The log store comes first, so a failure inside
        /// ReadSettings is written to the debug log through Exception.
        /// </summary>
        private void StartServices()
        {
            mLogStore = new LogStore(Path.Combine(GetAppDataDir(), "Logs"));
            mLogStore.DeviceMessageAdded += OnDeviceMessageAdded;
            mCloud = new BOSCloudClient();
            mNetworkHelper = new NetworkHelper();
            mNetworkSettings = new NetworkSettingsManager(mNetworkHelper);
            mHardwareInfo = new HardwareInfo();
            mDockerManager = new DockerManager();
            mSettings = ReadSettings();
            // Local time is used, so the time passed to RunAutoSpeedTest has to be local time as
            // well for the comparison to hold.
            mNextSpeedTest = DateTime.Now + FirstSpeedTestDelay;
            // These handlers are on the LinuxUpdate type rather than on an instance. StopServices
            // removes them again, or the static events would keep referencing and calling this
            // server.
            LinuxUpdate.Message += OnLinuxUpdateMessage;
            LinuxUpdate.Progress += OnLinuxUpdateProgress;
        }

        private void StopServices()
        {
            LinuxUpdate.Message -= OnLinuxUpdateMessage;
            LinuxUpdate.Progress -= OnLinuxUpdateProgress;
            // mLogStore is still null when StopServices runs without a prior StartServices.
            if (mLogStore != null)
            {
                mLogStore.DeviceMessageAdded -= OnDeviceMessageAdded;
            }

            // The cloud client is the only helper disposed here.
            mCloud?.Dispose();
        }

        #region Logging

        public void LogDeviceMessage(MessageType type, string assembly, string device, string message, Exception exception = null)
        {
            // The writers use ?. so that messages logged before StartServices are dropped rather
            // than throwing.
            mLogStore?.LogDeviceMessage(type, assembly, device, message, exception);
        }

        public void Debug(string message)
        {
            mLogStore?.WriteDebug(DebugLogSourceType.Server, "", message);
        }

        /// <summary>Writes the exception to the debug log and to the console.</summary>
        public void Exception(Exception exception, string message)
        {
            // A null exception logs only the message; otherwise the exception's ToString text,
            // which includes the type, message and stack trace, follows after a space.
            string text = exception == null ? message : message + " " + exception;
            mLogStore?.WriteDebug(DebugLogSourceType.Exception, "", text);
            Console(text);
        }

        public void Console(string message)
        {
            // Every console line starts with the local time in year-month-day
            // hours:minutes:seconds form.
            System.Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
        }

        /// <summary>
        /// Unlike the writers, these queries need StartServices to have run; each one reads a
        /// single table of the store with the given filter.
        /// </summary>
        public List<DevicesLog> GetDeviceLogMessages(LogFilter filter) => mLogStore.Devices.Get(filter);

        public List<AdminLog> GetAdminLogMessages(LogFilter filter) => mLogStore.Admin.Get(filter);

        public List<UsersLog> GetUsersLogMessages(LogFilter filter) => mLogStore.Users.Get(filter);

        public List<MonitorLog> GetMonitorLogMessages(LogFilter filter) => mLogStore.Monitor.Get(filter);

        public List<DebugLog> GetDebugLogMessages(LogFilter filter) => mLogStore.Debug.Get(filter);

        public Task ClearMessageLogAsync(string table) => mLogStore.ClearAsync(table);

        /// <summary>Passes a devices-log line on to the Building node, which hands it to the users.</summary>
        private void OnDeviceMessageAdded(DevicesLog message)
        {
            // An exception thrown by the node would otherwise travel back to the log store that
            // raised the event, so it is caught and only printed.
            try
            {
                (Root?.NodeObject as Building)?.OnServerMessageSend(message.Assembly, message);
            }
            catch (Exception ex)
            {
                Console("Error passing a message to the users. " + ex);
            }
        }

        #endregion

        #region Cloud

        /// <summary>The licence as last read from the vendor cloud; until then an invalid one.</summary>
        public License2 License => mLicense;

        public License2 GetLicense()
        {
            return mLicense;
        }

        public async Task<License2> RefreshLicenseAsync()
        {
            // The cloud is given the Building host's name as the server name when the root holds a
            // Building, else the machine name. The machine name is always sent as the first
            // argument.
            string serverName = (Root?.NodeObject as Building)?.Host?.Name ?? Environment.MachineName;
            License2 license = await mCloud.GetLicenseAsync(Environment.MachineName, serverName, GlobalVariables.GetBosBuildVersionString()).ConfigureAwait(false);
            // A null answer falls back to a default licence, so mLicense never becomes null.
            mLicense = license ?? new License2();
            return mLicense;
        }

        private void RefreshLicenseInBackground()
        {
            // Fire-and-forget: the continuation runs only on failure and writes the innermost
            // exception to the debug log, so the fault is observed instead of lost.
            RefreshLicenseAsync().ContinueWith(t => Exception(t.Exception.GetBaseException(), "Licence not read."), TaskContinuationOptions.OnlyOnFaulted);
        }

        public Task<UpdateData> GetUpdatesAsync(string type)
        {
            return mCloud.GetUpdatesAsync(type, GlobalVariables.GetBosBuildVersionString());
        }

        /// <summary>
        /// Downloads the installer into the data folder's Updates folder and starts it (a Debian
        /// package through dpkg).
        /// </summary>
        public async Task InstallUpdate(string url, string version)
        {
            // A null version puts the file directly in Updates. The file name is the last segment
            // of the URL's path, so a URL ending in /files/setup.deb is saved as setup.deb. The
            // URL must be absolute, or new Uri throws before anything is downloaded.
            string folder = Path.Combine(GetAppDataDir(), "Updates", version ?? "");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Path.GetFileName(new Uri(url).LocalPath));
            await mCloud.DownloadAsync(url, file).ConfigureAwait(false);
            // The installer starts only after the download completes; a failed download throws,
            // and nothing is started.
            await StartInstallerAsync(file).ConfigureAwait(false);
        }

        /// <summary>Starts an installer the Updates folder keeps (a Debian package through dpkg).</summary>
        private static async Task StartInstallerAsync(string file)
        {
            string folder = Path.GetDirectoryName(file);
            // The extension test ignores case, so .DEB also goes through dpkg. Any other file is
            // started directly with no arguments.
            if (file.EndsWith(".deb", StringComparison.OrdinalIgnoreCase))
            {
                await HardwareOS.StartProcessAsync("dpkg", "-i \"" + file + "\"", folder).ConfigureAwait(false);
            }
            else
            {
                await HardwareOS.StartProcessAsync(file, "", folder).ConfigureAwait(false);
            }
        }

        /// <summary>The pull-request builds the vendor cloud offers.</summary>
        public Task<List<UpdateData>> GetPullRequestBuildsAsync()
        {
            return mCloud.GetPullRequestBuildsAsync();
        }

        public Task<SendMessageResult> SendEmailAsync(string address, string subject, string message)
        {
            // All the messaging calls send the current licence's AccessID, so they use whatever
            // licence was last refreshed, or the default one before the first refresh.
            return mCloud.SendEmailAsync(mLicense.AccessID, address, subject, message);
        }

        public Task<SendMessageResult> SendNotificationAndroidAsync(string address, string message, string type)
        {
            return mCloud.SendNotificationAndroidAsync(mLicense.AccessID, address, message, type);
        }

        public Task<SendMessageResult> SendNotificationiOSAsync(string address, string message, string type)
        {
            return mCloud.SendNotificationiOSAsync(mLicense.AccessID, address, message, type);
        }

        public Task<SendMessageResult> SyncAPIAccessesAsync(List<ApiAccess> accesses)
        {
            return mCloud.SyncAPIAccessesAsync(mLicense.AccessID, accesses);
        }

        /// <summary>The server has no remote-access tunnel, so it is never connected.</summary>
        public bool GetRemoteAccessConnected()
        {
            return false;
        }

        #endregion

        #region System

        /// <summary>
        /// OS returns HardwareOS.Current on each call. The other properties return the helpers
        /// created in StartServices and are null before it.
        /// </summary>
        public IOS OS => HardwareOS.Current;

        public HardwareInfo HardwareInfo => mHardwareInfo;

        public NetworkHelper NetworkHelper => mNetworkHelper;

        public NetworkSettingsManager NetworkSettings => mNetworkSettings;

        public DockerManager DockerManager => mDockerManager;

        /// <summary>Measures download, upload and ping against the vendor cloud and publishes them on the Building node.</summary>
        public async Task<SpeedTestData> SpeedTestAsync()
        {
            // The result is published only after the cloud call succeeds; if that call throws,
            // nothing is published and the exception reaches the caller.
            SpeedTestData result = await mCloud.SpeedTestAsync().ConfigureAwait(false);
            (Root?.NodeObject as Building)?.SetSpeedTestVariables(result);
            return result;
        }

        /// <summary>When on, a speed test runs 5 minutes after the start and then every 12 hours; kept in ServerSettings.json.</summary>
        public bool IsAutoSpeedTestEnabled
        {
            // The setter saves at once, so every change rewrites ServerSettings.json. If the write
            // throws, the in-memory value has already changed.
            get => mSettings.AutoSpeedTest;
            set
            {
                mSettings.AutoSpeedTest = value;
                WriteSettings();
            }
        }

        /// <summary>
        /// Compares the system clock with the vendor cloud's and logs a warning when they differ
        /// by more than a minute.
        /// </summary>
        public void CheckDateTime()
        {
            // The cached time-zone data is cleared first, so later local-time conversions pick up
            // a zone changed on the system.
            TimeZoneInfo.ClearCachedData();
            mCloud.GetTimeAsync().ContinueWith(t =>
            {
                // Only a completed request is compared; a faulted or cancelled one produces no
                // message. Both times are taken as UTC: a clock 90 seconds ahead differs by 1.5
                // minutes and logs a warning, while 30 seconds logs nothing.
                if (t.Status == TaskStatus.RanToCompletion && Math.Abs((DateTime.UtcNow - t.Result.ToUniversalTime()).TotalMinutes) > 1)
                {
                    LogDeviceMessage(MessageType.Warning, nameof(BOSServer), "Server", "System time differs from the cloud's time (" + t.Result.ToUniversalTime().ToString("u") + ").");
                }
            });
        }

        private void RunAutoSpeedTest(DateTime now)
        {
            // Does nothing while the feature is off or before the scheduled time. If it is turned
            // on late, the test runs at the first call after mNextSpeedTest, which may already lie
            // in the past.
            if (!IsAutoSpeedTestEnabled || now < mNextSpeedTest)
            {
                return;
            }

            // The next time is set before the test starts, so a slow or failing test doesn't start
            // again on the following calls.
            mNextSpeedTest = now + SpeedTestInterval;
            SpeedTestAsync().ContinueWith(t => Exception(t.Exception.GetBaseException(), "Speed test failed."), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// The message is forwarded only when the root holds a Building; otherwise it is dropped.
        /// </summary>
        private void OnLinuxUpdateMessage(string message)
        {
            (Root?.NodeObject as Building)?.LogSystemUpdateMessage(message);
        }

        private void OnLinuxUpdateProgress(int progress)
        {
            (Root?.NodeObject as Building)?.UpdateSystemUpdateProgress(progress);
        }

        #endregion

        #region Settings

        private ServerSettings ReadSettings()
        {
            string file = Path.Combine(GetAppDataDir(), SettingsFileName);
            try
            {
                // A missing file, or one that deserializes to null, gives default settings. Only
                // I/O and JSON errors are caught; any other exception propagates to StartServices.
                return File.Exists(file) ? JsonConvert.DeserializeObject<ServerSettings>(File.ReadAllText(file)) ?? new ServerSettings() : new ServerSettings();
            }
            catch (Exception ex) when (ex is IOException || ex is JsonException)
            {
                Exception(ex, "Server settings not read, defaults used.");
                return new ServerSettings();
            }
        }

        private void WriteSettings()
        {
            // The data folder is created first, so the first write on a new install succeeds. The
            // whole settings object is rewritten as indented JSON.
            Directory.CreateDirectory(GetAppDataDir());
            File.WriteAllText(Path.Combine(GetAppDataDir(), SettingsFileName), JsonConvert.SerializeObject(mSettings, Formatting.Indented));
        }

        #endregion
    }
}
