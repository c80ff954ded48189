using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents a season of a TV show of the video library
/// </summary>
[Serializable]
public class VideoDetailsSeason : MediaDetailsBase
{
    /// <summary>
    /// Gets the Type of object e.g. VideoDetailsSeason
    /// </summary>
    public string ObjectType
    {
        get { return "VideoDetailsSeason"; }
    }

    public int TvShowID { get; set; }
    public int Season { get; set; }
    public int PlayCount { get; set; }

    public VideoDetailsSeason(string label, string thumbnail, string fanart) : base(label, thumbnail, fanart) { }

    /// <summary>
    /// Parses details JObject into a season of a TV show; null when it can't be read.
    /// </summary>
    public static VideoDetailsSeason FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        try
        {
            var item = new VideoDetailsSeason(
                JsonHelpers.GetField<string>(obj, "label"),
                JsonHelpers.GetField<string>(obj, "thumbnail"),
                JsonHelpers.GetField<string>(obj, "fanart"));
            item.TvShowID = JsonHelpers.GetField<int>(obj, "tvshowid");
            item.Season = JsonHelpers.GetField<int>(obj, "season");
            item.PlayCount = JsonHelpers.GetField<int>(obj, "playcount");
            return item;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
