using BOSCommon.Client.Data;

namespace UICommon.Common
{
    /// <summary>The window that shows the connection screen (BOSConfig's MainForm).</summary>
    public interface IConnectionPanelHost
    {
        /// <summary>Program name ("BOSConfig").</summary>
        string Type { get; }

        ConnectionProfile CurrentProfile { get; set; }

        /// <summary>Connect again to the last profile at start (the -reconnect argument).</summary>
        bool Reconnect { get; set; }

        /// <summary>Leaves the connection screen and logs in to the profile's server.</summary>
        void ConnectTo(ConnectionProfile currentProfile);

        /// <summary>Closes the session and shows the connection screen again.</summary>
        bool CloseConnection();

        void ErrorMessage(string message);

        IConnectionPanelForm GetSettingsPanel();

        IConnectionPanelForm GetAboutPanel();

        void SaveSettings();

        void Close();
    }
}
