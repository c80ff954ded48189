/*
 * Bundles the name, SCID, wildcard, playable flag and CID for a search, all passed as strings.
 */
namespace RenriLia.Denon.Common;

public class SearchCriteria
{
    public SearchCriteria(string name, string scid, string wildCard, string playable, string cid)
    {
        Name = name;
        Scid = scid;
        WildCard = wildCard;
        Playable = playable;
        CID = cid;
    }
    
    public string Name { get; set; }
    public string Scid { get; set; }
    public string WildCard { get; set; }
    public string Playable { get; set; }
    public string CID { get; set; }
    
}
