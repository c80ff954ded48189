/*
 * Pairs a subscription SID with the URL it matches. Both are set by the constructor and stay
 * writable.
 */
namespace RenriLia.Sonos.Common
{
    public class SubscriptionSid
    {
        public SubscriptionSid(string matchingUrl, string sid)
        {
            MatchingUrl = matchingUrl;
            SID = sid;

        }
        public string MatchingUrl { get; set; }
        public string SID { get; set; }
    }
}
