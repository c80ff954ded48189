using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// An entry of the audio playlist (Playlist.GetItems of playlist 0).
/// </summary>
[Serializable]
public class ListItemAudio : AudioDetailsMedia
{
    private int id;
    private string type;

    /// <summary>
    /// Gets the Type of object e.g. ListItemAudio
    /// </summary>
    public string ObjectType
    {
        get { return "ListItemAudio"; }
    }

    /// <summary>
    /// Gets the library id of the item (a song id for songs).
    /// </summary>
    public int Id { get { return id; } }

    /// <summary>
    /// Gets the kind of item, e.g. "song" or "unknown" for a plain file.
    /// </summary>
    public string Type { get { return type; } }

    [JsonConstructor]
    public ListItemAudio(string label, string thumbnail, string fanart, string genre, string title, int year, int rating, string artist, int id, string type)
        : base(label, thumbnail, fanart, genre, title, year, rating, artist)
    {
        this.id = id;
        this.type = type;
    }

    /// <summary>
    /// Parses a playlist item into an audio list item; null when it can't be read.
    /// </summary>
    public static ListItemAudio FromJson(JObject obj) => Read(obj, o => new ListItemAudio(
        JsonHelpers.GetField<string>(o, "label"),
        JsonHelpers.GetField<string>(o, "thumbnail"),
        JsonHelpers.GetField<string>(o, "fanart"),
        FirstOf(o, "genre"),
        JsonHelpers.GetField<string>(o, "title"),
        JsonHelpers.GetField<int>(o, "year"),
        JsonHelpers.GetField<int>(o, "rating"),
        FirstOf(o, "artist"),
        JsonHelpers.GetField<int>(o, "id"),
        JsonHelpers.GetField<string>(o, "type", string.Empty)));
}
