using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents an audio genre item
/// </summary>
[Serializable]
public class AudioDetailsGenre : ItemDetailsBase
{
    private int genreid;
    private string thumbnail;
    private string title;

    /// <summary>
    /// Gets the type of object e.g. AudioDetailsGenre
    /// </summary>
    public string ObjectType
    {
        get { return "AudioDetailsGenre"; }
    }

    /// <summary>
    /// Gets a list of fields to retrieve for a genre.
    /// </summary>
    public static string[] Fields { get { return ["genreid", "thumbnail", "title"]; } }

    /// <summary>
    /// Gets the XBMC genre id for the genre.
    /// </summary>
    public int GenreId
    {
        get { return genreid; }
    }

    /// <summary>
    /// Gets a path to the thumbnail.
    /// </summary>
    public string Thumbnail
    {
        get { return thumbnail; }
    }

    /// <summary>
    /// Gets the title of the genre.
    /// </summary>
    public string Title
    {
        get { return title; }
    }

    /// <summary>
    /// Returns the title of the genre
    /// </summary>
    public override string ToString()
    {
        return Title;
    }

    /// <summary>
    /// Fields builds a new array on each read, so a caller changing it affects no one else.
    /// </summary>
    static AudioDetailsGenre()
    {
        // Holds the same three names that Fields returns. Keep the two lists in step.
        fields = ["genreid", "thumbnail", "title"];
    }

    /// <summary>
    /// genreId binds to GenreId by name, ignoring case. Renaming a parameter breaks
    /// System.Text.Json deserialization.
    /// </summary>
    [JsonConstructor]
    public AudioDetailsGenre(string label, string thumbnail, string title, int genreId) : base(label)
    {
        this.thumbnail = thumbnail;
        this.title = title;
        genreid = genreId;
    }

    /// <summary>
    /// Parses details JObject into an audio genre object.
    /// </summary>
    /// <param name="obj">JSON Object to be parsed.</param>
    /// <returns>AudioDetailsGenre object with items.</returns>
    public static AudioDetailsGenre FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        try
        {
            // A missing text field becomes "" rather than null, and a missing genreid gives 0.
            return new AudioDetailsGenre(
                JsonHelpers.GetField<string>(obj, "label", string.Empty),
                JsonHelpers.GetField<string>(obj, "thumbnail", string.Empty),
                JsonHelpers.GetField<string>(obj, "title", string.Empty),
                JsonHelpers.GetField<int>(obj, "genreid"));
        }
        catch (Exception)
        {
            return null;
        }
    }
}
