using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Base of a video library item that has a file: movies, episodes and music videos.
/// </summary>
[Serializable]
public class VideoDetailsFile : MediaDetailsBase
{
    public string Title { get; set; }
    public int PlayCount { get; set; }
    public string Plot { get; set; }
    public string LastPlayed { get; set; }

    /// <summary>
    /// Gets the path of the video's file; it is what Add("file", ...) puts into a playlist.
    /// </summary>
    public string File { get; set; }

    /// <summary>
    /// Gets the runtime in seconds.
    /// </summary>
    public int Runtime { get; set; }
    public string Director { get; set; }

    protected VideoDetailsFile(JObject obj) : base(obj)
    {
        Title = JsonHelpers.GetField<string>(obj, "title", string.Empty);
        PlayCount = JsonHelpers.GetField<int>(obj, "playcount");
        Plot = JsonHelpers.GetField<string>(obj, "plot", string.Empty);
        LastPlayed = JsonHelpers.GetField<string>(obj, "lastplayed", string.Empty);
        File = JsonHelpers.GetField<string>(obj, "file", string.Empty);
        Runtime = JsonHelpers.GetField<int>(obj, "runtime");
        Director = FirstOf(obj, "director");
    }
}
