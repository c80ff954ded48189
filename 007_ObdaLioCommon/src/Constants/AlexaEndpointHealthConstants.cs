/*
 * Connectivity property name and its two values, OK or UNREACHABLE.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaEndpointHealthConstants
    {
        public const string Connectivity = "connectivity";
        public const string Ok = "OK";
        public const string Unreachable = "UNREACHABLE";
    }
}
