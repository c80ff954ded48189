using BOSCommon.Client.Panels;

namespace BOSCommon.Client.Common
{
    /// <summary>A connection's state and the text shown with it.</summary>
    public delegate void ConnectionStatusDelegate(ConnectionStatusFormState state, string message);
}
