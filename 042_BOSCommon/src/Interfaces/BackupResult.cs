namespace BOSCommon.Interfaces
{
    /// <summary>How a configuration backup the configurator asked for ended (IConfig.CreatePreUpdateBackup...).</summary>
    public enum BackupResult
    {
        Success,
        Failed,
        ConnectionLost,
        ServerBusy,
    }
}
