namespace BOSCommon.Services.Result
{
    /// <summary>
    /// The server's answer to a login.
    /// </summary>
    public class LoginResult
    {
        public const string StatusOk = "OK";
        public const string StatusLoginError = "LoginError";
        public const string StatusConfigurationLoading = "ConfigurationLoading";

        /// <summary>
        /// "OK", "LoginError" (wrong user name or password) or "ConfigurationLoading" (the server
        /// is still loading or stopping its configuration).
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Tree path of the logged-in user's node; null unless Status is "OK".
        /// </summary>
        public string UserPath { get; set; }
    }
}
