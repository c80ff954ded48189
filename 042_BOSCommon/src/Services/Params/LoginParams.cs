namespace BOSCommon.Services.Params
{
    /// <summary>
    /// Credentials a client sends to log in; the server hands them to the user nodes' own check
    /// (DorroFen's User.CheckLogin).
    /// </summary>
    public class LoginParams
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Name of the client device; empty for the configurator.
        /// </summary>
        public string DeviceName { get; set; }
    }
}
