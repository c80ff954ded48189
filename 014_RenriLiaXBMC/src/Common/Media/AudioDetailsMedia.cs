using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Container for media content
/// </summary>
[Serializable]
public class AudioDetailsMedia : AudioDetailsBase
{
    protected int rating;
    protected string title;
    protected string artist;
    protected int year;

    /// <summary>
    /// Gets the rating of the media content
    /// </summary>
    public virtual int Rating { get { return rating; } }

    /// <summary>
    /// Gets the title of the media content
    /// </summary>
    public virtual string Title { get { return title; } }

    /// <summary>
    /// Gets the name of the artist
    /// </summary>
    public virtual string Artist { get { return artist; } }

    /// <summary>
    /// Gets the year of the media content
    /// </summary>
    public virtual int Year { get { return year; } }

    /// <summary>
    /// Parameters are positional: after the base's label, thumbnail, fanart and genre come title,
    /// year, rating, and artist last. The names must match the properties, ignoring case.
    /// </summary>
    [JsonConstructor]
    public AudioDetailsMedia(string label, string thumbnail, string fanart, string genre, string title, int year, int rating, string artist) : base(label, thumbnail, fanart, genre)
    {
        this.rating = rating;
        this.title = title;
        this.artist = artist;
        this.year = year;
    }
}
