/*
 * Fetches movie, music video, TV show, season and episode lists from the server's video library
 * and turns each JSON entry into a typed detail object. Every method follows one pattern: build a
 * parameter object naming the fields to return, block on the driver call, and, if the response
 * object holds the expected array, map each entry through the matching FromJson. A missing or
 * non-object response yields an empty list, never null.
 */
using System.Collections.Generic;
using System.Linq;
using RenriLia.XBMC.Common.Media;
using RenriLia.XBMC.Driver;
using Newtonsoft.Json.Linq;

namespace RenriLia.XBMC.XBMC;

public class XbmcVideoLibrary : XbmcMediaLibrary
{
    /// <summary>
    /// Passes the "VideoLibrary" namespace name to the shared media library base.
    /// </summary>
    internal XbmcVideoLibrary(XbmcDriver client) : base("VideoLibrary", client) { }

    #region JsonRpc API

    public List<VideoDetailsMovie> GetMovies()
    {
        var parameters = new JObject
        {
            new JProperty("properties", new[] {"thumbnail", "fanart", "title", "file", "runtime"})
        };

        var movies = new List<VideoDetailsMovie>();
        var result = client.CallAndReturnObjectAsync("VideoLibrary.GetMovies", parameters, false).Result as JObject;
        if (result?["movies"] != null)
            movies.AddRange(((JArray)result["movies"]).Cast<JObject>().Select(item => VideoDetailsMovie.FromJson(item)));
        return movies;
    }

    public List<VideoDetailsMusicVideo> GetMusicVideos()
    {
        var musicvideos = new List<VideoDetailsMusicVideo>();
        // Sends no parameters, so no property list is requested for music videos.
        if (client.CallAndReturnObjectAsync("VideoLibrary.GetMusicVideos", null, false).Result is not JObject result) return musicvideos;
        if (result["musicvideos"] != null)
            musicvideos.AddRange(((JArray)result["musicvideos"]).Cast<JObject>().Select(item => VideoDetailsMusicVideo.FromJson(item)));
        return musicvideos;
    }

    public List<VideoDetailsMovie> GetRecentlyAddedMovies()
    {
        // Asks for more fields than GetMovies, adding playcount, plot, lastplayed and director, so
        // VideoDetailsMovie objects from GetMovies are built from fewer fields.
        var parameters = new JObject
        {
            new JProperty("properties", new[] {"thumbnail", "fanart", "playcount", "title", "plot", "lastplayed", "file", "director", "runtime"})
        };

        var movies = new List<VideoDetailsMovie>();
        var result = client.CallAndReturnObjectAsync("VideoLibrary.GetRecentlyAddedMovies", parameters, false).Result as JObject;
        if (result?["movies"] != null)
            movies.AddRange(((JArray)result["movies"]).Cast<JObject>().Select(item => VideoDetailsMovie.FromJson(item)));
        return movies;
    }

    public List<VideoDetailsMusicVideo> GetRecentlyAddedMusicVideos()
    {
        var musicvideos = new List<VideoDetailsMusicVideo>();
        if (client.CallAndReturnObjectAsync("VideoLibrary.GetRecentlyAddedMusicVideos", null, false).Result is not JObject result) return musicvideos;
        if (result["musicvideos"] != null)
            musicvideos.AddRange(((JArray)result["musicvideos"]).Cast<JObject>().Select(item => VideoDetailsMusicVideo.FromJson(item)));
        return musicvideos;
    }

    public List<VideoDetailsTvShow> GetTvShows()
    {
        var parameters = new JObject
        {
            new JProperty("properties", new[] {"thumbnail", "fanart", "playcount", "title", "plot", "lastplayed", "file"})
        };

        var tvshows = new List<VideoDetailsTvShow>();
        var result = client.CallAndReturnObjectAsync("VideoLibrary.GetTVShows", parameters, false).Result as JObject;
        // The response key is the lower-case "tvshows"; a response without it gives an empty list.
        if (result?["tvshows"] != null)
            tvshows.AddRange(((JArray)result["tvshows"]).Cast<JObject>().Select(item => VideoDetailsTvShow.FromJson(item)));
        return tvshows;
    }

    public List<VideoDetailsSeason> GetTvSeasons(int tvshowId)
    {
        // Seasons are limited to the given show id, and "tvshowid" is also requested so each
        // season carries the show it belongs to.
        var parameters = new JObject
        {
            new JProperty("properties", new[] {"thumbnail", "fanart", "playcount", "season", "tvshowid"}),
            new JProperty("tvshowid", tvshowId)
        };

        var tvseasons = new List<VideoDetailsSeason>();
        var result = client.CallAndReturnObjectAsync("VideoLibrary.GetSeasons", parameters, false).Result as JObject;
        if (result?["seasons"] != null)
            tvseasons.AddRange(((JArray)result["seasons"]).Cast<JObject>().Select(item => VideoDetailsSeason.FromJson(item)));
        return tvseasons;
    }

    public List<VideoDetailsEpisode> GetEpisodes(int tvshowId, int season)
    {
        // Episodes are filtered by both show id and season number; neither is checked here, so the
        // server decides what an unknown id returns.
        var parameters = new JObject
        {
            new JProperty("properties", new[] {"showtitle", "thumbnail", "fanart", "playcount", "title", "plot", "lastplayed", "file", "director", "runtime"}),
            new JProperty("tvshowid", tvshowId),
            new JProperty("season", season)
        };

        var episodes = new List<VideoDetailsEpisode>();
        var result = client.CallAndReturnObjectAsync("VideoLibrary.GetEpisodes", parameters, false).Result as JObject;
        if (result?["episodes"] != null)
            episodes.AddRange(((JArray)result["episodes"]).Cast<JObject>().Select(item => VideoDetailsEpisode.FromJson(item)));
        return episodes;
    }

    public List<VideoDetailsEpisode> GetRecentlyAddedEpisodes()
    {
        // Same field list as GetEpisodes, but without show or season filters.
        var parameters = new JObject
        {
            new JProperty("properties", new[] {"showtitle", "thumbnail", "fanart", "playcount", "title", "plot", "lastplayed", "file", "director", "runtime"})
        };

        var episodes = new List<VideoDetailsEpisode>();
        var result = client.CallAndReturnObjectAsync("VideoLibrary.GetRecentlyAddedEpisodes", parameters, false).Result as JObject;
        if (result?["episodes"] != null)
            episodes.AddRange(((JArray)result["episodes"]).Cast<JObject>().Select(item => VideoDetailsEpisode.FromJson(item)));
        return episodes;
    }

    #endregion
}
