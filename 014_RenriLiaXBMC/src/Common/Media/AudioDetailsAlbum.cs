/*
 * AudioDetailsAlbum adds album-only fields (style, mood, theme, album id, type, description) to
 * the shared media details and exposes them read-only, since they are set only through the
 * constructor. FromJson builds an instance from a JObject. It keeps only the first entry of the
 * "artist" and "genre" arrays, reads every other field through JsonHelpers.GetField, and returns
 * null for a null object or any thrown exception.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Container for music album information
/// </summary>
[Serializable]
public class AudioDetailsAlbum : AudioDetailsMedia
{
    private string style;
    private string mood;
    private string theme;
    private int albumid;
    private string type;
    private string description;

    /// <summary>
    /// Gets the Type of object e.g. AudioDetailsAlbum
    /// </summary>
    public string ObjectType
    {
        get { return "AudioDetailsAlbum"; }
    }

    /// <summary>
    /// Gets the artist (mood)
    /// </summary>
    public string Mood
    {
        get { return mood; }
    }

    /// <summary>
    /// Gets the artist (theme)
    /// </summary>
    public string Theme
    {
        get { return theme; }
    }

    /// <summary>
    /// Gets the album id.
    /// </summary>
    public int AlbumID
    {
        get { return albumid; }
    }

    /// <summary>
    /// Gets the artist (style) or empty string if not found.
    /// </summary>
    public string Style
    {
        get { return style; }
    }

    public string Type
    {
        get { return type; }
    }

    public string Description
    {
        get { return description; }
    }

    /// <summary>
    /// System.Text.Json calls this constructor when deserializing, binding each parameter to the
    /// property of the same name ignoring case, so albumID fills AlbumID.
    /// </summary>
    [JsonConstructor]
    public AudioDetailsAlbum(string label, string thumbnail, string fanart, string genre, string title, int year, int rating, string style, string mood, string theme, int albumID, string type, string description, string artist)
        : base(label, thumbnail, fanart, genre, title, year, rating, artist)
    {
        this.mood = mood;
        this.theme = theme;
        this.albumid = albumID;
        this.style = style;
        this.type = type;
        this.description = description;
    }

    /// <summary>
    /// Parses details JObject into an audio album object.
    /// </summary>
    /// <param name="obj">JSON Object to be parsed.</param>
    /// <returns>Album object with items.</returns>
    public static AudioDetailsAlbum FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        try
        {
            // A missing key gives null and leaves artist as "". A value that is not an array makes
            // this cast throw, and the catch below turns that into a null result. For ["A","B"]
            // artist becomes "A"; for [] it stays "".
            JArray artists = (JArray)obj["artist"];
            string artist = "";
            if (artists != null)
            {
                if (artists.Count > 0)
                {

                    artist = (string)artists[0];
                }
            }

            // Same first-entry rule as artist: ["Rock","Pop"] gives "Rock", and a missing or empty
            // array gives "".
            JArray genres = (JArray)obj["genre"];
            string genre = "";
            if (genres != null)
            {
                if (genres.Count > 0)
                {

                    genre = (string)genres[0];
                }
            }

            // Missing label, thumbnail, fanart and title come back null and missing ints come back
            // 0, while the five fields with explicit defaults come back empty. GetField also falls
            // back to the default when conversion fails, so "year":"abc" yields 0.
            return new AudioDetailsAlbum(
                JsonHelpers.GetField<string>(obj, "label"),
                JsonHelpers.GetField<string>(obj, "thumbnail"),
                JsonHelpers.GetField<string>(obj, "fanart"),
                genre,
                JsonHelpers.GetField<string>(obj, "title"),
                JsonHelpers.GetField<int>(obj, "year"),
                JsonHelpers.GetField<int>(obj, "rating"),
                JsonHelpers.GetField<string>(obj, "style", string.Empty),
                JsonHelpers.GetField<string>(obj, "mood", string.Empty),
                JsonHelpers.GetField<string>(obj, "theme", string.Empty),
                JsonHelpers.GetField<int>(obj, "albumid"),
                JsonHelpers.GetField<string>(obj, "type", string.Empty),
                JsonHelpers.GetField<string>(obj, "description", string.Empty),
                artist);
        }
        catch (Exception)
        {
            // Callers get null rather than an exception, so they must check the result.
            return null;
        }
    }
}
