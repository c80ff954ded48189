namespace BOSCommon.Client.Panels
{
    /// <summary>What the connection screen shows about a connection in progress.</summary>
    public enum ConnectionStatusFormState
    {
        /// <summary>Working; the message says on what.</summary>
        Normal,

        /// <summary>Logged in.</summary>
        Connected,

        /// <summary>Wrong user name or password.</summary>
        ErrorLogin,

        /// <summary>The server can't be reached or is busy loading its configuration.</summary>
        ErrorLoginBusyServerSetup,

        /// <summary>The server needs a newer configurator.</summary>
        ErrorVersion,

        /// <summary>Given up without a message (cancelled by the user).</summary>
        Nontravel
    }
}
