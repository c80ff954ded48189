/*
 * Tunnelling timing values. All are milliseconds except the one marked in seconds.
 */
namespace RenriLia.EIB.Driver.Tunneling.Common
{
    public static class TimeConstants
    {
        public const int CONNECT_REQUEST_TIMEOUT = 10000; // 10 secs 
        /// <summary>
        /// This one is in seconds: 120 s is 120000 ms.
        /// </summary>
        public const int CONNECTION_TIMEOUT_SECONDS = 120; //2 mins
        public const int CONNECTIONSTATE_REQUEST_TIMER = 60000; // 1 minute
        public const int CONNECTIONSTATE_REQUEST_TIMEOUT = 10000; //10 seconds
        public const int TUNNELING_REQUEST_TIMEOUT = 3000; //3 seconds
        public const int SESSION_SETUP_TIMEOUT = 10000; //10 seconds
    }
}
