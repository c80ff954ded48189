/*
 * Serializable description of a playlist returned by a browse, with nine values filled by the
 * constructor. Each property carries a NodeValue attribute giving a display name, a description
 * and ReadOnly = true.
 */
using System;
using BOSCommon.Node.Attributes;

namespace RenriLia.Denon.Common;

[System.Serializable]
public class Playlist
{
    /// <summary>
    /// Every argument is stored as given. Only SID is numeric (long), and Playable is kept as a
    /// string rather than a bool.
    /// </summary>
    public Playlist(string cid, string artist, long sid, string container, string playable, string type, string name, string imageUri, string mid)
    {
        CID = cid;
        Artist = artist;
        SID = sid;
        Container = container;
        Playable = playable;
        Type = type;
        Name = name;
        ImageURI = imageUri;
        MID = mid;
    }
    
    /// <summary>
    /// ReadOnly = true is set on the attribute only, and the C# setter remains public.
    /// </summary>
    [NodeValue(DisplayName = "CID", Description = "CID of the Playlist.", ReadOnly = true)]
    public string CID { get; set; }
    
    [NodeValue(DisplayName = "Artist", Description = "Artist of the Playlist.", ReadOnly = true)]
    public string Artist { get; set; }
    
    [NodeValue(DisplayName = "SID", Description = "Sid of the Playlist.", ReadOnly = true)]
    public long SID { get; set; }
    
    [NodeValue(DisplayName = "Container", Description = "Container of the Playlist.", ReadOnly = true)]
    public string Container { get; set; }
    
    [NodeValue(DisplayName = "Playable", Description = "Is the Playlist playable.", ReadOnly = true)]
    public string Playable { get; set; }
    
    [NodeValue(DisplayName = "Type", Description = "Type of the Playlist.", ReadOnly = true)]
    public string Type { get; set; }
    
    [NodeValue(DisplayName = "Name", Description = "Playlist name.", ReadOnly = true)]
    public string Name { get; set; }

    [NodeValue(DisplayName = "ImageURI", Description = "ImageURI of the playlist.", ReadOnly = true)]
    public string ImageURI { get; set; }
    
    [NodeValue(DisplayName = "MID", Description = "MID of the Playlist.", ReadOnly = true)]
    public string MID { get; set; }
    
}
