namespace BOSCommon.Data
{
    /// <summary>
    /// Kind of a user event (message box entry).
    /// </summary>
    public enum EventType
    {
        Normal,
        Information,
        Alert,
        AlertCritical,
        AlarmSecurity,
        Email
    }
}
