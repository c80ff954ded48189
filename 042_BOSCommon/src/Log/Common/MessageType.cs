namespace BOSCommon.Log.Common
{
    /// <summary>Kind of a devices-log message; also used for the messages nodes send to their host.</summary>
    public enum MessageType
    {
        Information,
        Warning,
        Error,
        Exception,
        Debug,
        Report,
        Informational = Information,
        Info = Information,
    }
}
