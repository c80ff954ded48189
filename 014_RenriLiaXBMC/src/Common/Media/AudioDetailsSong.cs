using Newtonsoft.Json.Linq;
using System;
using System.Text.Json.Serialization;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents a song of the audio library
/// </summary>
[Serializable]
public class AudioDetailsSong : AudioDetailsMedia
{
    private int songid;
    private string album;
    private int track;
    private string file;
    private int duration;

    /// <summary>
    /// Gets the Type of object e.g. AudioDetailsSong
    /// </summary>
    public string ObjectType
    {
        get { return "AudioDetailsSong"; }
    }

    public int SongID { get { return songid; } }

    public string Album { get { return album; } }

    public int Track { get { return track; } }

    /// <summary>
    /// Gets the path of the song's file; it is what Add("file", ...) puts into a playlist.
    /// </summary>
    public string File { get { return file; } }

    /// <summary>
    /// Gets the duration in seconds.
    /// </summary>
    public int Duration { get { return duration; } }

    [JsonConstructor]
    public AudioDetailsSong(string label, string thumbnail, string fanart, string genre, string title, int year, int rating, string artist, int songID, string album, int track, string file, int duration)
        : base(label, thumbnail, fanart, genre, title, year, rating, artist)
    {
        songid = songID;
        this.album = album;
        this.track = track;
        this.file = file;
        this.duration = duration;
    }

    /// <summary>
    /// Parses details JObject into a song object; null when it can't be read.
    /// </summary>
    public static AudioDetailsSong FromJson(JObject obj) => Read(obj, o => new AudioDetailsSong(
        JsonHelpers.GetField<string>(o, "label"),
        JsonHelpers.GetField<string>(o, "thumbnail"),
        JsonHelpers.GetField<string>(o, "fanart"),
        FirstOf(o, "genre"),
        JsonHelpers.GetField<string>(o, "title"),
        JsonHelpers.GetField<int>(o, "year"),
        JsonHelpers.GetField<int>(o, "rating"),
        FirstOf(o, "artist"),
        JsonHelpers.GetField<int>(o, "songid"),
        JsonHelpers.GetField<string>(o, "album", string.Empty),
        JsonHelpers.GetField<int>(o, "track"),
        JsonHelpers.GetField<string>(o, "file", string.Empty),
        JsonHelpers.GetField<int>(o, "duration")));
}
