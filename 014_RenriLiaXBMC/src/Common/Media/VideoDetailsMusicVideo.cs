using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents a music video of the video library
/// </summary>
[Serializable]
public class VideoDetailsMusicVideo : VideoDetailsFile
{
    /// <summary>
    /// Gets the Type of object e.g. VideoDetailsMusicVideo
    /// </summary>
    public string ObjectType
    {
        get { return "VideoDetailsMusicVideo"; }
    }

    public int MusicVideoID { get; set; }
    public string Artist { get; set; }
    public string Album { get; set; }

    protected VideoDetailsMusicVideo(JObject obj) : base(obj)
    {
        MusicVideoID = JsonHelpers.GetField<int>(obj, "musicvideoid");
        Artist = FirstOf(obj, "artist");
        Album = JsonHelpers.GetField<string>(obj, "album", string.Empty);
    }

    /// <summary>
    /// Parses details JObject into a music video of the video library; null when it can't be read.
    /// </summary>
    public static VideoDetailsMusicVideo FromJson(JObject obj) => Read(obj, o => new VideoDetailsMusicVideo(o));
}
