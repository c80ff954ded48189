/*
 * Key names for endpoint cookies, naming an access id and a group name.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaCookiesConstants
    {
        public const string AccessId = "AccessId";
        public const string GroupName = "GroupName";
    }
}
