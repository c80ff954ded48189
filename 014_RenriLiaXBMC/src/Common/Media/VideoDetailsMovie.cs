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

    protected VideoDetailsMovie(JObject obj) : base(obj)
    {
        MovieID = JsonHelpers.GetField<int>(obj, "movieid");
    }

    /// <summary>
    /// Parses details JObject into a movie of the video library; null when it can't be read.
    /// </summary>
    public static VideoDetailsMovie FromJson(JObject obj) => Read(obj, o => new VideoDetailsMovie(o));
}
