/*
 * Serves as the root node of a configuration. It exposes settings such as license text, update
 * data, the network, wireless and security managers, system update, reboot, shutdown and backup
 * retention, along with live values such as resource usage, temperature, speed-test results,
 * remote access and update progress. Hidden node functions mostly hand work straight to
 * Host.Server or to the static server instance. OnCreate builds fresh sub-objects; OnInit reads
 * the license support flag, local IP, Linux and Docker flags; OnStartAsync restores the saved
 * remote-support flag and starts a five-second polling timer, which OnStopAsync unhooks and
 * disposes. The update and power-off functions share the update-running flags and the _poweringOff
 * latch, so repeated requests are ignored and power-off is refused while a system update runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCloud.Helpers;
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Instance;
using System.Runtime.Serialization;
using System.Timers;
using BOSCommon.Drivers;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Node.Settings;
using BOSCommon.ValueTypes;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using System.IO;
using BOSCommon.Data;
using BOSCloud.Enums;
using DorroFen.Settings;
using System.Reflection;
using BOSCommon.ServiceRestart;
using BOSCommon.Services.Network;
using System.Globalization;
using MessageType = BOSCommon.Log.Common.MessageType;

namespace DorroFen
{
    /// <summary>
    /// Has both a parameterless constructor and a SerializationInfo constructor, so the node can be
    /// created new or rebuilt from serialized data.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Building", Icon = "Building.svg", Info = "Main node of the configuration.", FolderNode = true, SystemNode = true)]
    public class Building : NodeBase, IBuilding
    {
        #region public variables

        #region Settings

        [NodeSetting(DisplayName = "License", Description = "License information.", Category = "\t\t\t\tInfo", Editor = "General.Config.LicenseEditor")]
        public string LicenseStatus
        {
            // Has no setter and no backing field, so the text is built from the current license on
            // every read. It is an empty string when Host, its Server or the License is null.
            get
            {
                return Host?.Server?.License is not null ? Host.Server.License.ToString() : "";
            }
        }

        private Updates _UpdateData = new Updates();
        [NodeSetting(DisplayName = "Updates", Description = "Updates information.", Category = "\t\t\t\tInfo")]
        public Updates UpdateData
        {
            get { return _UpdateData; }
            set { _UpdateData = value; OnPropertyChanged("UpdateData"); }
        }

        /// <summary>
        /// Only the Update member of the existing Updates object is changed. The UpdateData setter
        /// never runs, so it raises no change notification, and Host.ForcePropertyChange is what
        /// tells listeners the value changed.
        /// </summary>
        public void UpdateUpdateData(BOSCloud.Data.UpdateData data)
        {
            UpdateData.Update = data.Update;
            Host.ForcePropertyChange("UpdateData");
        }

        private NetworkManager _Network = new NetworkManager();
        [NodeSetting(DisplayName = "Network", Category = "\t\t\tSettings")]
        public NetworkManager Network
        {
            get { return _Network; }
            set { _Network = value; OnPropertyChanged("Network"); }
        }

        private WirelessManager _Wireless = new WirelessManager();
        [NodeSetting(DisplayName = "Wireless", Category = "\t\t\tSettings")]
        public WirelessManager Wireless
        {
            get { return _Wireless; }
            set { _Wireless = value; OnPropertyChanged("Wireless"); }
        }

        private SecurityManager _Security = new SecurityManager();
        [NodeSetting(DisplayName = "Security", Category = "\t\t\tSettings", Description = "Log of suspicious login attempts. IPs on this list will be blocked.")]
        public SecurityManager Security
        {
            get { return _Security; }
            set { _Security = value; OnPropertyChanged("Security"); }
        }

        private bool _LinuxUpgradeVisible = false;
        [NodeSetting(Hidden = true)]
        public bool LinuxUpgradeVisible
        {
            get { return _LinuxUpgradeVisible; }
            set { _LinuxUpgradeVisible = value; OnPropertyChanged("LinuxUpgradeVisible"); }
        }

        /// <summary>
        /// Unlike the other manager fields it has no initializer; OnCreate is the place in this
        /// class that assigns it.
        /// </summary>
        private LinuxUpdateManager _SystemUpdate;
        /// <summary>
        /// Shown only while LinuxUpgradeVisible is true, which OnInit sets from OS.Linux.
        /// </summary>
        [NodeSetting(DisplayName = "System Update", Description = "System update.", Category = "System", FilterPropertyName = "LinuxUpgradeVisible", FilterPropertyValue = true)]
        public LinuxUpdateManager SystemUpdate { get => _SystemUpdate; set { _SystemUpdate = value; OnPropertyChanged(nameof(SystemUpdate)); } }

        /// <summary>
        /// The second argument matches the name of the RebootServer node function below, and the
        /// third is the confirmation text. Renaming that function without changing this string
        /// would break the link between them.
        /// </summary>
        private CallFunction _Reboot = new CallFunction("Reboot->", "RebootServer", "Are you sure you want to reboot the server?");
        [NodeSetting(DisplayName = "Reboot", Category = "System")]
        public CallFunction Reboot
        {
            get { return _Reboot; }
            set { _Reboot = value; OnPropertyChanged("Reboot"); }
        }

        /// <summary>
        /// Tied by name to ShutdownServer in the same way that Reboot is tied to RebootServer.
        /// </summary>
        private CallFunction _Shutdown = new CallFunction("Shutdown->", "ShutdownServer", "Are you sure you want to shutdown the server?");
        [NodeSetting(DisplayName = "Shutdown", Category = "System")]
        public CallFunction Shutdown
        {
            get { return _Shutdown; }
            set { _Shutdown = value; OnPropertyChanged("Shutdown"); }
        }

        private bool _keepBackupsOnServer = true;
        [NodeSetting(DisplayName = "Keep backups on server", Description = "Keeps a copy of every backup on the server. If turned off, the backups already kept on the server are deleted at the next backup.", Category = "Backups")]
        public bool KeepBackupsOnServer
        {
            get { return _keepBackupsOnServer; }
            set { _keepBackupsOnServer = value; OnPropertyChanged("KeepBackupsOnServer"); }
        }

        /// <summary>
        /// Defaults to 3. The range check is left to the named validator, and the setting is shown
        /// only while KeepBackupsOnServer is true.
        /// </summary>
        private int _backupsToKeep = 3;
        [NodeSetting(DisplayName = "Number of backups to keep", Description = "How many backups the server keeps (1-50); the oldest are deleted first. Recommended: 3 on Jigsaw and Colibri, which have little storage, and 5-10 on a PC. If lowered, the oldest backups above the new number are deleted at the next backup.", Category = "Backups", Validator = "General.BackupsToKeepValidator", FilterPropertyName = "KeepBackupsOnServer", FilterPropertyValue = true)]
        public int BackupsToKeep
        {
            get { return _backupsToKeep; }
            set { _backupsToKeep = value; OnPropertyChanged("BackupsToKeep"); }
        }

        private bool _BlocklistEnabled = true;
        [NodeSetting(Hidden = true)]
        public bool BlocklistEnabled
        {
            get { return _BlocklistEnabled; }
            set { _BlocklistEnabled = value; OnPropertyChanged("BlocklistEnabled"); }
        }

        /// <summary>
        /// Starts at 0 and is written only through its setter. It is a hidden setting, so it sits
        /// next to BlocklistEnabled without showing in the editor.
        /// </summary>
        private long _LastSeenBlocklistId = 0;
        [NodeSetting(Hidden = true)]
        public long LastSeenBlocklistId
        {
            get { return _LastSeenBlocklistId; }
            set { _LastSeenBlocklistId = value; OnPropertyChanged("LastSeenBlocklistId"); }
        }
        #endregion

        #region Values
        // This variable is set to true, after all nodes in the configuration was started. It can be used from task as a trigger to execute when the configuration is started.
        private bool _Started;
        /// <summary>
        /// The setter is protected, so outside code raises it only through SetStarted. Since it is
        /// not persisted, it starts false again on every run.
        /// </summary>
        [NodeValue(DisplayName = "Started", Description = "This value can be used as a trigger for task, when server configuration is started.", ReadOnly = true, PersistToDatabase = false)]
        public bool Started
        {
            get { return _Started; }
            protected set { _Started = value; OnPropertyChanged("Started"); }
        }

        private bool _RemoteAccessConnected;
        /// <summary>
        /// Written every five seconds by RefreshRemoteAccessStatus, which only assigns it when the
        /// value differs.
        /// </summary>
        [NodeValue(DisplayName = "Remote Access Connected", Description = "Indicates whether remote access is enabled, assigned an address, and connected.", ReadOnly = true, PersistToDatabase = false)]
        public bool RemoteAccessConnected { get { return _RemoteAccessConnected; } set { _RemoteAccessConnected = value; OnPropertyChanged("RemoteAccessConnected"); } }

        /// <summary>
        /// Unlike the neighbouring values it is neither ReadOnly nor marked PersistToDatabase =
        /// false. OnStartAsync reloads it through Host.GetSavedValue.
        /// </summary>
        private bool _RemoteSupportActivated = false;
        [NodeValue(DisplayName = "Remote Support Activated", Description = "Current status of remote support.")]
        public bool RemoteSupportActivated
        {
            get
            {
                return _RemoteSupportActivated;
            }
            set
            {
                _RemoteSupportActivated = value;
                OnPropertyChanged("RemoteSupportActivated");
            }
        }

        private int _CPUUsage;
        /// <summary>
        /// CPUUsage, MemoryUsage and DiskUsage are refreshed on each timer tick. Each falls back to
        /// 0 when the static server instance is null.
        /// </summary>
        [NodeValue(DisplayName = "CPU Usage", Description = "CPU usage percentage.", Template = "Percent [%]", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int CPUUsage { get => _CPUUsage; set { _CPUUsage = value; OnPropertyChanged("CPUUsage"); } }

        private int _MemoryUsage;
        [NodeValue(DisplayName = "Memory Usage", Description = "Memory usage percentage.", Template = "Percent [%]", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int MemoryUsage { get => _MemoryUsage; set { _MemoryUsage = value; OnPropertyChanged("MemoryUsage"); } }

        private int _DiskUsage;
        [NodeValue(DisplayName = "Disk Usage", Description = "Disk usage percentage.", Template = "Percent [%]", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int DiskUsage { get => _DiskUsage; set { _DiskUsage = value; OnPropertyChanged("DiskUsage"); } }

        private double _CPUTemperature;
        /// <summary>
        /// Stays at its last value, or 0, once mSupportsCPUTemp has been switched off.
        /// </summary>
        [NodeValue(DisplayName = "Temperature", Description = "Current system temperature.", Template = "Temperature [°C]", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public double CPUTemperature { get => _CPUTemperature; set { _CPUTemperature = value; OnPropertyChanged("CPUTemperature"); } }

        private string _ServerLocalIP;
        [NodeValue(DisplayName = "Server Local IP", Description = "Server's local IP address.", Template = "", ReadOnly = true, PersistToDatabase = false)]
        public string ServerLocalIP { get => _ServerLocalIP; set { _ServerLocalIP = value; OnPropertyChanged("ServerLocalIP"); } }

        private double? _Download;
        /// <summary>
        /// Download, Upload, Ping and LastSpeedTest stay null until SetSpeedTestVariables first
        /// runs.
        /// </summary>
        [NodeValue(DisplayName = "Download", Description = "Network speed for receiving data.", Template = "Data Rate [Mbit/s]", ReadOnly = true, PersistToDatabase = false)]
        public double? Download { get => _Download; set { _Download = value; OnPropertyChanged("Download"); } }

        private double? _Upload;
        [NodeValue(DisplayName = "Upload", Description = "Network speed for sending data.", Template = "Data Rate [Mbit/s]", ReadOnly = true, PersistToDatabase = false)]
        public double? Upload { get => _Upload; set { _Upload = value; OnPropertyChanged("Upload"); } }

        private int? _Ping;
        [NodeValue(DisplayName = "Ping", Description = "Duration of network response.", Template = "Millisecond", ReadOnly = true, PersistToDatabase = false)]
        public int? Ping { get => _Ping; set { _Ping = value; OnPropertyChanged("Ping"); } }

        private DateTime? _LastSpeedTest;
        [NodeValue(DisplayName = "Last Speed Test Date", Description = "Date and time of the last network SpeedTest. Waits 5 minutes on server start and executes every 12 hours automatically.", ReadOnly = true, PersistToDatabase = false)]
        public DateTime? LastSpeedTest { get => _LastSpeedTest; set { _LastSpeedTest = value; OnPropertyChanged("LastSpeedTest"); } }

        private bool _SystemUpdateRunning = false;
        /// <summary>
        /// SystemUpdateRunning, SystemUpdateMessage and SystemUpdateProgress are hidden,
        /// non-persisted state for StartLinuxUpdate. PowerOff also reads SystemUpdateRunning to
        /// refuse a reboot or shutdown.
        /// </summary>
        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public bool SystemUpdateRunning { get => _SystemUpdateRunning; set { _SystemUpdateRunning = value; OnPropertyChanged("SystemUpdateRunning"); } }

        private bool _DockerSupported = false;
        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public bool DockerSupported { get => _DockerSupported; set { _DockerSupported = value; OnPropertyChanged("DockerSupported"); } }

        private bool _BosServerUpdateRunning = false;
        /// <summary>
        /// Guards InstallUpdate against being started again while a server update is running.
        /// </summary>
        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public bool BosServerUpdateRunning { get => _BosServerUpdateRunning; set { _BosServerUpdateRunning = value; OnPropertyChanged("BosServerUpdateRunning"); } }

        private string _SystemUpdateMessage;
        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public string SystemUpdateMessage { get => _SystemUpdateMessage; set { _SystemUpdateMessage = value; OnPropertyChanged("SystemUpdateMessage"); } }

        private int _SystemUpdateProgress;
        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public int SystemUpdateProgress { get => _SystemUpdateProgress; set { _SystemUpdateProgress = value; OnPropertyChanged("SystemUpdateProgress"); } }

        private bool _TechnicalSupport = false;
        [NodeValue(Hidden = true, DisplayName = "Technical Support", Description = "Enable technical support.", ReadOnly = true, PersistToDatabase = false)]
        public bool TechnicalSupport
        {
            get { return _TechnicalSupport; }
            // Writes are ignored before Host is set and when the value does not change. A real
            // change starts RemoteSupport.ActivateTechnicalSupport on the thread pool without
            // awaiting it, so the setter returns before activation finishes.
            set
            {
                if (Host != null && _TechnicalSupport != value)
                {
                    _TechnicalSupport = value;
                    OnPropertyChanged("TechnicalSupport");
                    Task.Run(() => RemoteSupport.ActivateTechnicalSupport(value));
                }
            }
        }

        #endregion

        #region Functions
        /// <summary>
        /// The source passed on is the literal "BOSCommon" taken from nameof. The CMString message
        /// is turned into plain text with ToString.
        /// </summary>
        [NodeFunction(DisplayName = "Log Message", Description = "Function for writing messages to system log.")]
        public void LogMessage(MessageType messageType, String from, CMString message)
        {
            Host.Server.LogDeviceMessage(messageType, nameof(BOSCommon), from, message.ToString());
        }

        /// <summary>
        /// Blocks the calling thread until the asynchronous speed test on the server completes.
        /// </summary>
        [NodeFunction(DisplayName = "Speed Test", Description = "Function for fetching speed test results for download upload and ping.")]
        public void SpeedTest()
        {
            Host.Server.SpeedTestAsync().GetAwaiter().GetResult();
        }

        [NodeFunction(DisplayName = "Get Auto Speed Test", Hidden = true)]
        public bool GetAutoSpeedTest()
        {
            return Host.Server.IsAutoSpeedTestEnabled;
        }

        /// <summary>
        /// Writes straight through to the server, so this flag lives on Host.Server and not on this
        /// node.
        /// </summary>
        [NodeFunction(DisplayName = "Set Auto Speed Test", Hidden = true)]
        public void SetAutoSpeedTest(bool enabled)
        {
            Host.Server.IsAutoSpeedTestEnabled = enabled;
        }

        #endregion

        #endregion

        public Building()
        {
        }

        public Building(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Replaces every sub-object with a new instance. Each assignment goes through its setter,
        /// so each one raises a property change.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            UpdateData = new Updates();
            Network = new NetworkManager();
            Wireless = new WirelessManager();
            Security = new SecurityManager();
            SystemUpdate = new LinuxUpdateManager();
        }

        /// <summary>
        /// Runs before OnStartAsync, so these values are in place before the resource timer begins.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // Going through the setter means a license with SupportActive true turns a false
            // _TechnicalSupport into true and starts activation. A false license value matches the
            // default, so nothing happens.
            if (Host?.Server?.License != null)
            {
                TechnicalSupport = Host.Server.License.SupportActive;
            }

            this.ServerLocalIP = NetworkAddressHelper.GetPrimaryLocalIP().ToString();

            LinuxUpgradeVisible = OS.Linux;
            // When Host.Server is null the whole chain yields null, and the ?? turns that into
            // false.
            bool isDockerSupported = Host.Server?.DockerManager.IsHardwareSupported ?? false;
            DockerSupported = isDockerSupported;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // The current field value is the default for GetSavedValue, so when nothing is saved
            // the flag keeps false.
            this.RemoteSupportActivated = (bool)Host.GetSavedValue("RemoteSupportActivated", this.RemoteSupportActivated);

            // A 5 * 1000 ms interval with AutoReset makes it fire every five seconds until
            // stopped. System.Timers.Timer raises Elapsed on thread-pool threads, so
            // RefreshResourcesMonitor runs alongside other node code.
            this.mResourcesMonitorTimer = new Timer(5 * 1000);
            this.mResourcesMonitorTimer.AutoReset = true;
            this.mResourcesMonitorTimer.Elapsed += this.RefreshResourcesMonitor;
            this.mResourcesMonitorTimer.Start();
        }

        protected override Task OnStopAsync()
        {
            if (this.mResourcesMonitorTimer is not null)
            {
                // Unhooking the handler before stopping keeps a tick that is already queued from
                // calling back into a stopping node through this subscription.
                this.mResourcesMonitorTimer.Elapsed -= this.RefreshResourcesMonitor;
                this.mResourcesMonitorTimer.Stop();
                this.mResourcesMonitorTimer.Dispose();
            }

            return Task.CompletedTask;
        }

        #region Private

        private Timer mResourcesMonitorTimer;
        /// <summary>
        /// A one-way switch. After the first temperature read that returns null or -1, temperature
        /// is never polled again for the life of this object.
        /// </summary>
        private bool mSupportsCPUTemp = true;
        /// <summary>
        /// Serves as a 0/1 latch for PowerOff through Interlocked.Exchange. Nothing in this class
        /// sets it back to 0, so every request after the first accepted one returns at once.
        /// </summary>
        private int _poweringOff;

        /// <summary>
        /// Runs on every timer tick: remote-access status first, then CPU, memory and disk usage,
        /// then temperature while it is still supported.
        /// </summary>
        private void RefreshResourcesMonitor(object sender, ElapsedEventArgs e)
        {
            this.RefreshRemoteAccessStatus();

            this.CPUUsage = BOSServerInstance.Server?.OS.GetCpuUsage() ?? 0;
            this.MemoryUsage = BOSServerInstance.Server?.OS.GetMemoryUsage() ?? 0;
            this.DiskUsage = BOSServerInstance.Server?.OS.GetStorageUsage() ?? 0;

            if (this.mSupportsCPUTemp)
            {
                var temperature = BOSServerInstance.Server?.OS.GetCpuTemperature();

                // For example, a tick that comes while BOSServerInstance.Server is null gives null
                // here. That switches temperature polling off for good, just as a -1 reading from
                // the OS does.
                if (temperature == null || temperature == -1)
                {
                    this.mSupportsCPUTemp = false;
                }
                else
                {
                    this.CPUTemperature = (double)temperature;

                    // Checked on every tick, so a server that stays at 85 °C or above writes this
                    // debug line every five seconds.
                    if (this.CPUTemperature >= 85)
                    {
                        Host.Server.Debug($"CPU temperature has reached {this.CPUTemperature}°C, server is overheating");
                    }
                }
            }
        }

        private void RefreshRemoteAccessStatus()
        {
            // The comparison before assigning keeps an unchanged status from raising a property
            // change every five seconds.
            var status = BOSServerInstance.Server.GetRemoteAccessConnected();
            if (RemoteAccessConnected != status) RemoteAccessConnected = status;
        }
        #endregion Private

        #region Public

        public void SetStarted()
        {
            Started = true;
        }

        public void SetSpeedTestVariables(SpeedTestData speedTestData)
        {
            Download = speedTestData.DownloadSpeedMbps;
            Upload = speedTestData.UploadSpeedMbps;
            // The cast truncates the ping, for example 23.9 ms becomes 23. LastSpeedTest records
            // the local time of this call, not the time the test ran.
            Ping = (int)speedTestData.PingMs;
            LastSpeedTest = DateTime.Now;
        }
        #endregion Public

        #region Functions

        /// <summary>
        /// Returns before clearing finishes and does nothing when Host.Server is null. The
        /// continuation runs only on failure and reports the first inner exception of the flattened
        /// AggregateException.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void ClearLog(String table)
        {
            if (Host.Server != null)
            {
                Host.Server.ClearMessageLogAsync(table).ContinueWith(t => Host.Server.Exception(t.Exception.Flatten().InnerException, $"Error clearing log " + table), TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        [NodeFunction(Hidden = true)]
        public List<DevicesLog> GetDeviceLog(LogFilter filter)
        {
            // These log queries read from the static BOSServerInstance.Server, not from
            // Host.Server like most other functions here.
            return BOSServerInstance.Server.GetDeviceLogMessages(filter);
        }

        [NodeFunction(Hidden = true)]
        public List<AdminLog> GetAdminLog(LogFilter filter)
        {
            return BOSServerInstance.Server.GetAdminLogMessages(filter);
        }

        [NodeFunction(Hidden = true)]
        public List<UsersLog> GetUsersLog(LogFilter filter)
        {
            return BOSServerInstance.Server.GetUsersLogMessages(filter);
        }

        [NodeFunction(Hidden = true)]
        public List<MonitorLog> GetMonitorLog(LogFilter filter)
        {
            return BOSServerInstance.Server.GetMonitorLogMessages(filter);
        }

        [NodeFunction(Hidden = true)]
        public List<DebugLog> GetDebugLog(LogFilter filter)
        {
            return BOSServerInstance.Server.GetDebugLogMessages(filter);
        }

        /// <summary>
        /// Sends the message on to every User node below UsersHost, and does nothing when there is
        /// no UsersHost.
        /// </summary>
        public void OnServerMessageSend(String assembly, DevicesLog msg)
        {
            if (Host.UsersHost == null) { return; }

            User[] userList = Host.UsersHost.GetDescendantsNodeObjectsOfType<User>();

            for (int i = 0; i < userList.Length; i++)
            {
                userList[i].OnServerMessageSend(assembly, msg);
            }
        }

        [NodeFunction(Hidden = true)]
        public AboutData GetAboutData()
        {
            return new AboutData(Host);
        }

        [NodeFunction(Hidden = true)]
        public License2 GetLicense()
        {
            return Host.Server.GetLicense();
        }

        [NodeFunction(Hidden = true)]
        public License2 RefreshLicense()
        {
            // Blocks until the asynchronous license refresh completes and returns the refreshed
            // license.
            return Host.Server.RefreshLicenseAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// These static helpers each build a link from the given license and BOSUrls.WebsiteUrl,
        /// and need no node instance.
        /// </summary>
        public static string GetRegisterControllerLink(License2 license)
        {
            return license.RegisterControllerLink(BOSUrls.WebsiteUrl);
        }

        public static string GetLicenseRequestLink(License2 license)
        {
            return license.LicenseRequestLink(BOSUrls.WebsiteUrl);
        }

        public static string GetUpdateControllerLink(License2 license)
        {
            return license.UpdateControllerLink(BOSUrls.WebsiteUrl);
        }

        public static string GetLicenseErrorReportLink(License2 license)
        {
            return license.LicenseErrorReportLink(BOSUrls.WebsiteUrl);
        }

        [NodeFunction(Hidden = true)]
        public BOSCloud.Data.UpdateData GetUpdates(String type)
        {
            // Blocks the caller until the server returns the update data for the given type.
            return Host.Server.GetUpdatesAsync(type).GetAwaiter().GetResult();
        }

        /// <summary>
        /// As async void, it hands control back to the caller at the first await, and the caller
        /// cannot observe when it ends. The flag makes a second call while an update runs log a
        /// warning instead of starting another install.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public async void InstallUpdate(String url, String version)
        {
            if (BosServerUpdateRunning)
            {
                Host.Server.LogDeviceMessage(MessageType.Warning, nameof(BOSCommon), "Server", "Server update already running.");
            }
            else
            {
                BosServerUpdateRunning = true;
                try
                {
                    await Host.Server.InstallUpdate(url, version);
                }
                catch (Exception)
                {
                    // Any failure is only written to the console. The finally block still clears
                    // the flag, so a later install can be tried.
                    Console.WriteLine("Error occured while running InstallUpdate");
                }
                finally
                {
                    BosServerUpdateRunning = false;
                }
            }
        }

        [NodeFunction(Hidden = true)]
        public async void StartLinuxUpdate()
        {
            try
            {
                // Resets the message and progress before each run so the values from the previous
                // run do not show.
                if (!SystemUpdateRunning)
                {
                    SystemUpdateRunning = true;
                    SystemUpdateMessage = "";
                    SystemUpdateProgress = 0;
                    try
                    {
                        // LinuxUpdate.Start runs on the thread pool. The message is cleared again
                        // only when it returns normally; on an exception the collected text stays,
                        // and the outer catch writes the exception to the debug log.
                        await Task.Run(LinuxUpdate.Start);
                        SystemUpdateMessage = "";
                    }
                    finally
                    {
                        SystemUpdateRunning = false;
                    }
                }
                else
                {
                    Host.Server.LogDeviceMessage(MessageType.Warning, nameof(BOSCommon), "Server", "System update already running.");
                }
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.Node, ex.ToString());
            }
        }

        [NodeFunction(Hidden = true)]
        public int GetLinuxVersion()
        {
            return Host.Server.HardwareInfo.LinuxVersion;
        }

        /// <summary>
        /// Adds the newest message at the top. Starting from "", logging "A" then "B" gives
        /// "B\r\nA". Before StartLinuxUpdate has run the message is null rather than "", so the
        /// first call gives "A\r\n".
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void LogSystemUpdateMessage(string message)
        {
            if (SystemUpdateMessage == "")
            {
                SystemUpdateMessage = message;
            }
            else
            {
                SystemUpdateMessage = message + "\r\n" + SystemUpdateMessage;
            }
        }

        /// <summary>
        /// Stores the value as given, with no clamping to any range.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void UpdateSystemUpdateProgress(int progress)
        {
            SystemUpdateProgress = progress;
        }

        [NodeFunction(Hidden = true)]
        public List<NetworkInterface> GetNetworkInterfaces()
        {
            return Host.Server.NetworkHelper.GetInterfaces();
        }

        [NodeFunction(Hidden = true)]
        public NetworkAdapterSettings GetNetworkInterfaceSettings(string interfaceName)
        {
            return Host.Server.NetworkHelper.GetSettings(interfaceName);
        }

        [NodeFunction(Hidden = true)]
        public void SetNetworkSettings(NetworkAdapterSettings ns, int ipVersion)
        {
            // Blocks until the asynchronous apply of the adapter settings for the given IP version
            // completes.
            Host.Server.NetworkSettings.SetNetworkSettingsAsync(ns, ipVersion).GetAwaiter().GetResult();
        }

        [NodeFunction(Hidden = true)]
        public List<NetworkInterface> GetWlanInterfaces()
        {
            return Host.Server.NetworkHelper.GetWifiInterfaces();
        }

        [NodeFunction(Hidden = true)]
        public bool GetWlanInterfaceState(String interfaceName)
        {
            return Host.Server.NetworkHelper.IsEnabled(interfaceName);
        }

        [NodeFunction(Hidden = true)]
        public String GetWlanInterfaceLinkState(String interfaceName)
        {
            return Host.Server.NetworkHelper.GetWifiNetwork(interfaceName);
        }

        [NodeFunction(Hidden = true)]
        public void SetWlanEnabledState(String interfaceName, bool enable)
        {
            if (enable)
            {
                Host.Server.NetworkHelper.EnableInterface(interfaceName);
            }
            else
            {
                Host.Server.NetworkHelper.DisableInterface(interfaceName);
            }
        }

        [NodeFunction(Hidden = true)]
        public List<String> WlanScan(String interfaceName)
        {
            // A disabled interface returns an empty list without scanning.
            if (!Host.Server.NetworkHelper.IsEnabled(interfaceName))
            {
                return new List<String>();
            }

            return Host.Server.NetworkHelper.Scan(interfaceName);
        }

        [NodeFunction(Hidden = true)]
        public void WlanConnect(String interfaceName, String ssid, String password)
        {
            Host.Server.NetworkHelper.Connect(interfaceName, ssid, password);
        }

        [NodeFunction(Hidden = true)]
        public void WlanDisconnect(String interfaceName)
        {
            Host.Server.NetworkHelper.Disconnect(interfaceName);
        }

        /// <summary>
        /// Returns "" at once. The stop and the reboot happen later on a background task inside
        /// PowerOff.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public String RebootServer()
        {
            this.PowerOff("Reboot", o => o.RebootServer());

            return "";
        }

        [NodeFunction(Hidden = true)]
        public String ShutdownServer()
        {
            this.PowerOff("Shutdown", o => o.ShutdownServer());

            return "";
        }

        /// <summary>
        /// Refuses while a system update runs, and accepts only the first request through the
        /// _poweringOff latch. It then sets ConfigurationLoading, stops the server and runs the OS
        /// power command on a background task that is not awaited.
        /// </summary>
        private void PowerOff(string name, Action<IOS> powerCommand)
        {
            var serverInstance = Host.Server;

            if (SystemUpdateRunning)
            {
                serverInstance.LogDeviceMessage(MessageType.Warning, nameof(BOSCommon), "Server", $"{name} not allowed, update in progress, please wait.");
                return;
            }

            if (System.Threading.Interlocked.Exchange(ref this._poweringOff, 1) == 1)
            {
                return;
            }

            serverInstance.ConfigurationLoading = true;

            Task.Run(async () =>
            {
                try
                {
                    // Each step has its own try block, so a failed server stop is logged to the
                    // console and the reboot or shutdown command is still tried.
                    await serverInstance.StopAsync();
                }
                catch (Exception ex)
                {
                    serverInstance.Console($"{name}: error stopping the server. {ex}");
                }

                try
                {
                    powerCommand(serverInstance.OS);
                }
                catch (Exception ex)
                {
                    serverInstance.Console($"{name} failed. {ex}");
                }
            });
        }

        [NodeFunction(Hidden = true)]
        public long GetTotalFreeSpace()
        {
            // Takes the root of the running assembly's path, for example "/" on Linux or "C:\" on
            // Windows, and compares it with each drive name without regard to case.
            string currentDirectoryToRoot = Path.GetPathRoot(Assembly.GetExecutingAssembly().Location);
            DriveInfo[] allDrives = DriveInfo.GetDrives();
            foreach (DriveInfo d in allDrives)
            {
                if (d.IsReady == true && d.Name.ToLower() == currentDirectoryToRoot.ToLower())
                {
                    return d.TotalFreeSpace;
                }
            }
            // A value of -1 means no ready drive matched that root.
            return -1;
        }

        [NodeFunction(Hidden = true)]
        public List<String> GetCOMPorts()
        {
            return BOSSerialClient.GetPortNames();
        }

        [NodeFunction(Hidden = true)]
        public List<CultureInfo> GetRegions()
        {
            // Lists every specific culture the runtime knows, not only the ones installed as
            // system regions.
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures).ToList();
        }

        [NodeFunction(Hidden = true)]
        public bool GetMonitorStatus()
        {
            // These four functions read and write static flags on MonitorLog and DebugLog, so each
            // change applies to the whole process and not only to this node.
            return MonitorLog.LoggingEnabled;
        }

        [NodeFunction(Hidden = true)]
        public void SetMonitorStatus(bool enabled)
        {
            MonitorLog.LoggingEnabled = enabled;
        }

        [NodeFunction(Hidden = true)]
        public bool GetDebugStatus()
        {
            return DebugLog.DebugEnabled;
        }

        [NodeFunction(Hidden = true)]
        public void SetDebugStatus(bool enabled)
        {
            DebugLog.DebugEnabled = enabled;
        }

        public void DisconnectDatabases()
        {
            // Host.ToList takes a snapshot of the nodes before the loop, and each node's
            // NodeObject is then told to disconnect its database.
            foreach (var node in Host.ToList())
            {
                node.NodeObject.DisconnectDatabase();
            }
        }

        /// <summary>
        /// StartLogging and StopLogging set the same logging lock on every node, with locked false
        /// and true respectively.
        /// </summary>
        public void StartLogging() 
        { 
            foreach (var node in Host.ToList())
            {
                node.NodeObject.SetLoggingLock(locked: false);
            }
        }

        public void StopLogging()
        {
            foreach (var node in Host.ToList())
            {
                node.NodeObject.SetLoggingLock(locked: true);
            }
        }
        #endregion Functions
    }
}
