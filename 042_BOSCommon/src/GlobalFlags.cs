namespace BOSCommon
{
    /// <summary>
    /// Process-wide switches of the server.
    /// </summary>
    public static class GlobalFlags
    {
        /// <summary>
        /// When true, the user nodes' login check (User.CheckLogin) accepts every administrator
        /// account without its password. Off unless the server sets it.
        /// </summary>
        public static bool BypassAuthentication { get; set; }
    }
}
