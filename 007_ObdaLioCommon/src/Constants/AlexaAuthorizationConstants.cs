/*
 * Holds the header name of the reply sent for an accept-grant authorization request.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaAuthorizationConstants
    {
        public const string AcceptGrantResponse = "AcceptGrant.Response";
    }
}
