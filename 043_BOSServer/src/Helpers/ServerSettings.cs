namespace BOSServer.Helpers
{
    /// <summary>
    /// The server's own settings, kept in ServerSettings.json in the data folder.
    /// </summary>
    public class ServerSettings
    {
        /// <summary>Run a speed test 5 minutes after the start and then every 12 hours.</summary>
        public bool AutoSpeedTest { get; set; }
    }
}
