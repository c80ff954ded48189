using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BOSCloud;
using BOSCloud.Data;
using BOSCommon.Docker;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using BOSCommon.Services.Network;

namespace BOSCommon.Interfaces
{
    /// <summary>
    /// The running server as the nodes see it (NodeHost.Server, BOSServerInstance.Server): logging,
    /// licence and updates from the vendor cloud, messaging relay, operating system, hardware and
    /// network services. Implemented by BOSServer; partial so other parts may add members.
    /// </summary>
    public partial interface IBOSServer
    {
        #region State

        /// <summary>True once every node of the configuration has been started.</summary>
        bool Started { get; }

        /// <summary>Set while a configuration is loaded or the server is going down; blocks client work.</summary>
        bool ConfigurationLoading { get; set; }

        /// <summary>Stops every node and the server's listeners.</summary>
        Task StopAsync();

        /// <summary>The folder the server keeps its data in.</summary>
        string GetAppDataDir();

        /// <summary>Raw (DER) data of the certificate the server's TLS listeners use.</summary>
        byte[] ServerCertificateData { get; }

        #endregion

        #region Logging

        /// <summary>Writes a line to the devices log (and to the users that follow it).</summary>
        void LogDeviceMessage(MessageType type, string assembly, string device, string message, Exception exception = null);

        /// <summary>Writes a debug line to the server's debug log.</summary>
        void Debug(string message);

        /// <summary>Writes an exception to the server's debug log.</summary>
        void Exception(Exception exception, string message);

        /// <summary>Writes a line to the server's console output.</summary>
        void Console(string message);

        List<DevicesLog> GetDeviceLogMessages(LogFilter filter);

        List<AdminLog> GetAdminLogMessages(LogFilter filter);

        List<UsersLog> GetUsersLogMessages(LogFilter filter);

        List<MonitorLog> GetMonitorLogMessages(LogFilter filter);

        List<DebugLog> GetDebugLogMessages(LogFilter filter);

        /// <summary>Deletes every message of one log table ("Devices", "Admin", "Users", "Monitor", "Debug").</summary>
        Task ClearMessageLogAsync(string table);

        #endregion

        #region Sessions

        /// <summary>Closes every client session that belongs to the user or client device node.</summary>
        void CloseSession(NodeBase node);

        /// <summary>Path of the client device node of the session that runs the current call, or null.</summary>
        string GetCurrentDeviceName();

        #endregion

        #region Cloud

        /// <summary>The licence as last read from the vendor cloud; never null once the server runs.</summary>
        License2 License { get; }

        License2 GetLicense();

        /// <summary>Asks the vendor cloud for the licence again.</summary>
        Task<License2> RefreshLicenseAsync();

        /// <summary>Asks the vendor cloud for the updates of one kind ("Server", "Config", ...).</summary>
        Task<UpdateData> GetUpdatesAsync(string type);

        /// <summary>Downloads and starts the installer of a server update.</summary>
        Task InstallUpdate(string url, string version);

        Task<SendMessageResult> SendEmailAsync(string address, string subject, string message);

        Task<SendMessageResult> SendNotificationAndroidAsync(string address, string message, string type);

        Task<SendMessageResult> SendNotificationiOSAsync(string address, string message, string type);

        /// <summary>Sends the users' Alexa/Google Home access list to the vendor cloud.</summary>
        Task<SendMessageResult> SyncAPIAccessesAsync(List<ApiAccess> accesses);

        /// <summary>True when the remote-access tunnel is enabled, has an address and is connected.</summary>
        bool GetRemoteAccessConnected();

        #endregion

        #region System

        IOS OS { get; }

        HardwareInfo HardwareInfo { get; }

        NetworkHelper NetworkHelper { get; }

        NetworkSettingsManager NetworkSettings { get; }

        DockerManager DockerManager { get; }

        /// <summary>Measures download, upload and ping and publishes them on the Building node.</summary>
        Task<SpeedTestData> SpeedTestAsync();

        bool IsAutoSpeedTestEnabled { get; set; }

        /// <summary>Compares the system clock with the vendor cloud's and logs a warning when they differ.</summary>
        void CheckDateTime();

        #endregion
    }
}
