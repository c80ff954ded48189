using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents a TV show of the video library
/// </summary>
[Serializable]
public class VideoDetailsTvShow : MediaDetailsBase
{
    /// <summary>
    /// Gets the Type of object e.g. VideoDetailsTvShow
    /// </summary>
    public string ObjectType
    {
        get { return "VideoDetailsTvShow"; }
    }

    public int TvShowID { get; set; }
    public string Title { get; set; }
    public int PlayCount { get; set; }
    public string Plot { get; set; }
    public string LastPlayed { get; set; }
    public string File { get; set; }

    protected VideoDetailsTvShow(JObject obj) : base(obj)
    {
        TvShowID = JsonHelpers.GetField<int>(obj, "tvshowid");
        Title = JsonHelpers.GetField<string>(obj, "title", string.Empty);
        PlayCount = JsonHelpers.GetField<int>(obj, "playcount");
        Plot = JsonHelpers.GetField<string>(obj, "plot", string.Empty);
        LastPlayed = JsonHelpers.GetField<string>(obj, "lastplayed", string.Empty);
        File = JsonHelpers.GetField<string>(obj, "file", string.Empty);
    }

    /// <summary>
    /// Parses details JObject into a TV show of the video library; null when it can't be read.
    /// </summary>
    public static VideoDetailsTvShow FromJson(JObject obj) => Read(obj, o => new VideoDetailsTvShow(o));
}
