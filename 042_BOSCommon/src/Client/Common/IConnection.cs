using BOSCommon.Client.Data;
using BOSCommon.Client.Panels;

namespace BOSCommon.Client.Common
{
    /// <summary>
    /// One way of connecting to a server from the connection screen (log in, install): runs in
    /// the background and reports through its events.
    /// </summary>
    public interface IConnection
    {
        event ConnectionStatusDelegate SetConnectionStatus;

        event SetProgressBarDelegate SetProgressBar;

        event ConnectedDelegate Connected;

        void Connect(ConnectionProfile profile);

        void Disconnect();

        void WriteConnectionStatus(ConnectionStatusFormState state, string message);
    }
}
