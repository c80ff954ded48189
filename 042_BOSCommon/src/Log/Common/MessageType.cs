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
        /// <summary>A report the user asked for; does not count as a new error message.</summary>
        Report,
        /// <summary>A text the device itself sent (e.g. a UPS event).</summary>
        TextMessage,
        Success,
        Verbose,
        Message,
        Informational = Information,
        Info = Information,
    }
}
