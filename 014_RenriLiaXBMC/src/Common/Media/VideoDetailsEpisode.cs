using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents an episode of a TV show
/// </summary>
[Serializable]
public class VideoDetailsEpisode : VideoDetailsFile
{
    /// <summary>
    /// Gets the Type of object e.g. VideoDetailsEpisode
    /// </summary>
    public string ObjectType
    {
        get { return "VideoDetailsEpisode"; }
    }

    public int EpisodeID { get; set; }
    public string ShowTitle { get; set; }
    public int Season { get; set; }
    public int Episode { get; set; }

    protected VideoDetailsEpisode(JObject obj) : base(obj)
    {
        EpisodeID = JsonHelpers.GetField<int>(obj, "episodeid");
        ShowTitle = JsonHelpers.GetField<string>(obj, "showtitle", string.Empty);
        Season = JsonHelpers.GetField<int>(obj, "season");
        Episode = JsonHelpers.GetField<int>(obj, "episode");
    }

    /// <summary>
    /// Parses details JObject into an episode of a TV show; null when it can't be read.
    /// </summary>
    public static VideoDetailsEpisode FromJson(JObject obj) => Read(obj, o => new VideoDetailsEpisode(o));
}
