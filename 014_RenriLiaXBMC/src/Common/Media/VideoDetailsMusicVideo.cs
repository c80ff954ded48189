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

    public VideoDetailsMusicVideo(string label, string thumbnail, string fanart) : base(label, thumbnail, fanart) { }

    /// <summary>
    /// Parses details JObject into a music video; null when it can't be read.
    /// </summary>
    public static VideoDetailsMusicVideo FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        try
        {
            var item = new VideoDetailsMusicVideo(
                JsonHelpers.GetField<string>(obj, "label"),
                JsonHelpers.GetField<string>(obj, "thumbnail"),
                JsonHelpers.GetField<string>(obj, "fanart"));
            item.ReadFile(obj);
            item.MusicVideoID = JsonHelpers.GetField<int>(obj, "musicvideoid");
            item.Artist = FirstOf(obj, "artist");
            item.Album = JsonHelpers.GetField<string>(obj, "album", string.Empty);
            return item;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
