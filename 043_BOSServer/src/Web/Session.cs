namespace BOSServer.Web
{
    /// <summary>
    /// One logged-in client of the SessionStore.
    /// </summary>
    public class Session
    {
        public Session(object user, string userPath, string deviceName)
        {
            User = user;
            UserPath = userPath;
            DeviceName = deviceName;
        }

        /// <summary>
        /// The user node that logged in.
        /// </summary>
        public object User { get; }

        public string UserPath { get; }

        public string DeviceName { get; }
    }
}
