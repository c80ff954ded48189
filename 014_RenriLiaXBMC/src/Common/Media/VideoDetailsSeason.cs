using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents a season of a TV show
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

    protected VideoDetailsSeason(JObject obj) : base(obj)
    {
        TvShowID = JsonHelpers.GetField<int>(obj, "tvshowid");
        Season = JsonHelpers.GetField<int>(obj, "season");
        PlayCount = JsonHelpers.GetField<int>(obj, "playcount");
    }

    /// <summary>
    /// Parses details JObject into a season of a TV show; null when it can't be read.
    /// </summary>
    public static VideoDetailsSeason FromJson(JObject obj) => Read(obj, o => new VideoDetailsSeason(o));
}
