using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents an entry of the video playlist (Playlist.GetItems of playlist 1)
/// </summary>
[Serializable]
public class ListItemVideo : MediaDetailsBase
{
    /// <summary>
    /// Gets the Type of object e.g. ListItemVideo
    /// </summary>
    public string ObjectType
    {
        get { return "ListItemVideo"; }
    }

    /// <summary>
    /// Gets the library id of the item (a movie or episode id).
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Gets the kind of item, e.g. "movie", "episode" or "unknown" for a plain file.
    /// </summary>
    public string Type { get; set; }
    public string Title { get; set; }
    public int PlayCount { get; set; }

    protected ListItemVideo(JObject obj) : base(obj)
    {
        Id = JsonHelpers.GetField<int>(obj, "id");
        Type = JsonHelpers.GetField<string>(obj, "type", string.Empty);
        Title = JsonHelpers.GetField<string>(obj, "title", string.Empty);
        PlayCount = JsonHelpers.GetField<int>(obj, "playcount");
    }

    /// <summary>
    /// Parses details JObject into an entry of the video playlist (Playlist.GetItems of playlist 1); null when it can't be read.
    /// </summary>
    public static ListItemVideo FromJson(JObject obj) => Read(obj, o => new ListItemVideo(o));
}
