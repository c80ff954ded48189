using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common.Media;

/// <summary>
/// Represents an episode of a TV show of the video library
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

    public VideoDetailsEpisode(string label, string thumbnail, string fanart) : base(label, thumbnail, fanart) { }

    /// <summary>
    /// Parses details JObject into an episode of a TV show; null when it can't be read.
    /// </summary>
    public static VideoDetailsEpisode FromJson(JObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        try
        {
            var item = new VideoDetailsEpisode(
                JsonHelpers.GetField<string>(obj, "label"),
                JsonHelpers.GetField<string>(obj, "thumbnail"),
                JsonHelpers.GetField<string>(obj, "fanart"));
            item.ReadFile(obj);
            item.EpisodeID = JsonHelpers.GetField<int>(obj, "episodeid");
            item.ShowTitle = JsonHelpers.GetField<string>(obj, "showtitle", string.Empty);
            item.Season = JsonHelpers.GetField<int>(obj, "season");
            item.Episode = JsonHelpers.GetField<int>(obj, "episode");
            return item;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
