namespace BOSCommon.Log.Data
{
    /// <summary>Where a debug-log line comes from; shown and filtered on in the debug log.</summary>
    public enum DebugLogSourceType
    {
        General,
        Node,
        Device,
        Driver,
        Configuration,
        Server,
        System,
        Network,
        Error,
        Exception,
        Info,
        Warning,
    }
}
