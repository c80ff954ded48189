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

    public VideoDetailsTvShow(string label, string thumbnail, string fanart) : base(label, thumbnail, fanart) { }

    /// <summary>
    /// Parses details JObject into a TV show; null when it can't be read.
    /// </summary>
    public static VideoDetailsTvShow FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        try
        {
            var item = new VideoDetailsTvShow(
                JsonHelpers.GetField<string>(obj, "label"),
                JsonHelpers.GetField<string>(obj, "thumbnail"),
                JsonHelpers.GetField<string>(obj, "fanart"));
            item.TvShowID = JsonHelpers.GetField<int>(obj, "tvshowid");
            item.Title = JsonHelpers.GetField<string>(obj, "title", string.Empty);
            item.PlayCount = JsonHelpers.GetField<int>(obj, "playcount");
            item.Plot = JsonHelpers.GetField<string>(obj, "plot", string.Empty);
            item.LastPlayed = JsonHelpers.GetField<string>(obj, "lastplayed", string.Empty);
            item.File = JsonHelpers.GetField<string>(obj, "file", string.Empty);
            return item;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
