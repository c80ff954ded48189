using BOSCommon.Client.Data;

namespace BOSCommon.Client.Common
{
    /// <summary>Raised when the connection logged in to the profile's server.</summary>
    public delegate void ConnectedDelegate(IConnection connection, ConnectionProfile profile);
}
