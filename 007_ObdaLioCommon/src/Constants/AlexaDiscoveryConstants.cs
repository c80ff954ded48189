/*
 * Header names for a discovery request and its reply.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaDiscoveryConstants
    {
        public const string DiscoverResponse = "Discover.Response";
        public const string Discover = "Discover";
    }
}
