namespace BOSConfig.Forms
{
    public partial class BackupForm
    {
        /// <summary>How the backup BackupForm ran ended (Unknown while it runs or when it was cancelled).</summary>
        public enum BackupResult
        {
            Unknown,
            Ok,
            Lost,
            Busy,
            Error,
        }
    }
}
