using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents a movie of the video library
/// </summary>
[Serializable]
public class VideoDetailsMovie : VideoDetailsFile
{
    /// <summary>
    /// Gets the Type of object e.g. VideoDetailsMovie
    /// </summary>
    public string ObjectType
    {
        get { return "VideoDetailsMovie"; }
    }

    public int MovieID { get; set; }

    public VideoDetailsMovie(string label, string thumbnail, string fanart) : base(label, thumbnail, fanart) { }

    /// <summary>
    /// Parses details JObject into a movie; null when it can't be read.
    /// </summary>
    public static VideoDetailsMovie FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        try
        {
            var item = new VideoDetailsMovie(
                JsonHelpers.GetField<string>(obj, "label"),
                JsonHelpers.GetField<string>(obj, "thumbnail"),
                JsonHelpers.GetField<string>(obj, "fanart"));
            item.ReadFile(obj);
            item.MovieID = JsonHelpers.GetField<int>(obj, "movieid");
            return item;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
