using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents a music artist
/// </summary>
[Serializable]
public class AudioDetailsArtist : AudioDetailsBase
{
    private string artist;
    private int artistid;

    /// <summary>
    /// Falls back to an empty array, so callers never get null.
    /// </summary>
    internal static string[] Fields { get { return fields ?? []; } }

    /// <summary>
    /// Gets the Type of object e.g. AudioDetailsArtist
    /// </summary>
    public string ObjectType
    {
        get { return "AudioDetailsArtist"; }
    }

    /// <summary>
    /// Gets the name of the artist
    /// </summary>
    public string Artist
    {
        get { return artist; }
    }

    /// <summary>
    /// Gets the artist id.
    /// </summary>
    public int ArtistID
    {
        get { return artistid; }
    }

    static AudioDetailsArtist()
    {
        // Names the fields requested for an artist. They match the keys FromJson reads.
        fields = new string[]
        {
            "label",
            "thumbnail",
            "fanart",
            "genre",
            "artist",
            "artistid"
        };
    }

    /// <summary>
    /// artistID binds to ArtistID by name, ignoring case. Renaming it breaks System.Text.Json
    /// deserialization.
    /// </summary>
    [JsonConstructor]
    public AudioDetailsArtist(string label, string thumbnail, string fanart, string genre, string artist, int artistID) : base(label, thumbnail, fanart, genre)
    {
        this.artist = artist;
        artistid = artistID;
    }

    /// <summary>
    /// Parses details JObject into an audio artist object.
    /// </summary>
    /// <param name="obj">JSON Object to be parsed.</param>
    /// <returns>AudioDetailsArtist object with items.</returns>
    public static AudioDetailsArtist FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        try
        {
            // Only the first genre is kept, and a missing or empty array gives "". A genre that is
            // not an array makes the parse return null.
            JArray genres = (JArray)obj["genre"];
            string genre = "";
            if (genres != null)
            {
                if (genres.Count > 0)
                {

                    genre = (string)genres[0];
                }
            }
            return new AudioDetailsArtist(
                JsonHelpers.GetField<string>(obj, "label"),
                JsonHelpers.GetField<string>(obj, "thumbnail"),
                JsonHelpers.GetField<string>(obj, "fanart"),
                genre,
                JsonHelpers.GetField<string>(obj, "artist"),
                JsonHelpers.GetField<int>(obj, "artistid"));
        }
        catch (Exception)
        {
            return null;
        }
    }
}
