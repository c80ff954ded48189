/*
 * Pairs a subscription SID with a URL; the constructor takes the URL first, then the SID.
 */
namespace RenriLia.Denon.Common;

public class SubscriptionSid
{
    public string SID { get; set; }
    public string MatchingUrl { get; set; }

    public SubscriptionSid(string matchingUrl, string sid)
    {
        MatchingUrl = matchingUrl;
        SID = sid;
    }
}
