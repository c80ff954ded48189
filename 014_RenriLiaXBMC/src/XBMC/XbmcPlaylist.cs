/*
 * Wraps the playlist calls of a JSON-RPC media server and keeps local copies of three playlists,
 * numbered 0 for audio, 1 for video and 2 for pictures. Each call blocks on the driver's async
 * method. Add, Clear, Remove and Swap send their change, then RefreshPlaylist re-reads only the
 * touched playlist through GetItems and raises a property change on the device host so bound views
 * update. GetActivePlaylists records a playlist id that GetProperties later uses, and GetItems
 * calls GetProperties after every fetch.
 */
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Node.Object;
using RenriLia.XBMC.Common.Media;
using RenriLia.XBMC.Driver;
using RenriLia.XBMC.JsonRpc;
using Newtonsoft.Json.Linq;

namespace RenriLia.XBMC.XBMC;

public class XbmcPlaylist : XbmcJsonRpcNamespace
{
    #region Private members

    private readonly XBMCRemote mDevice;
    public List<object> AudioPlaylist;
    public List<object> VideoPlaylist;
    public List<object> PicturesPlaylist;
    /// <summary>
    /// Set by GetActivePlaylists, and -1 when the playlist query did not return an array, which
    /// makes GetProperties skip its call.
    /// </summary>
    private int mPlayListID;

    #endregion

    #region Public members

    public int Position { get; set; }

    #endregion

    internal XbmcPlaylist(XBMCRemote device, XbmcDriver client)
        : base(client)
    {
        mDevice = device; 
    }

    #region JsonRpc API

    public bool GetActivePlaylists()
    {
        if (client.CallAndReturnObjectAsync("Playlist.GetPlaylists", null, false).Result is not JArray result)
        {
            mPlayListID = -1;
            return false;
        }

        // Every entry overwrites the id, so with several playlists the last one is kept; an empty
        // array leaves the previous id and still returns true.
        foreach (var activePlayer in result)
        {
            var player = (JObject)activePlayer;
            mPlayListID = (int)player["playlistid"];
        }
        return true;
    }

    public bool GetProperties()
    {
        // With no known playlist this reports success without a server call.
        if (mPlayListID == -1) return true;
        var parameters = new JObject
        {
            new JProperty("playlistid", mPlayListID)
        };
        // Only playlist 0 asks for the "size" property; the response is checked for being an
        // object and is otherwise discarded.
        if (mPlayListID == 0)
        {
            parameters.Add(new JProperty("properties", new JArray { "size" }));
        }

        return client.CallAndReturnObjectAsync("Playlist.GetProperties", parameters, false).Result is JObject;
    }

    /// <summary>
    /// Returns an empty list for any id other than 0, 1 or 2, and also when the response lacks
    /// "items"; each branch requests its own fields and maps entries to its own item type.
    /// </summary>
    public List<object> GetItems(int playlistid)
    {
        var items = new List<object>();
        JObject parameters;
        JObject result;
        if (playlistid == 0)
        {
            parameters = new JObject
            {
                new JProperty("playlistid", playlistid),
                new JProperty("properties", new[] {"thumbnail", "title", "artist"})
            };

            result = client.CallAndReturnObjectAsync("Playlist.GetItems", parameters, false).GetAwaiter().GetResult() as JObject;
            // A present "items" value that is not an array, or that holds a non-object entry,
            // makes the casts throw.
            if (result?["items"] != null)
                items.AddRange(((JArray)result["items"]).Cast<JObject>().Select(source => ListItemAudio.FromJson(source)));
        }

        if (playlistid == 1)
        {
            parameters = new JObject
            {
                new JProperty("playlistid", playlistid),
                new JProperty("properties", new[] {"thumbnail", "fanart", "playcount", "title"})
            };

            // .Result wraps a failure in AggregateException, while GetAwaiter().GetResult() in the
            // other branches throws the original exception.
            result = client.CallAndReturnObjectAsync("Playlist.GetItems", parameters, false).Result as JObject;
            if (result?["items"] != null)
                items.AddRange(((JArray)result["items"]).Cast<JObject>().Select(source => ListItemVideo.FromJson(source)));
        }

        if (playlistid == 2)
        {
            parameters = new JObject
            {
                new JProperty("playlistid", playlistid),
            };

            result = client.CallAndReturnObjectAsync("Playlist.GetItems", parameters, false).GetAwaiter().GetResult() as JObject;
            if (result?["items"] != null)
                items.AddRange(((JArray)result["items"]).Cast<JObject>().Select(source => new ItemDetailsBase((string)source["label"])));
        }

        GetProperties();
        return items;
    }

    public bool Add(string item, object path, int playlistid)
    {
        var parameters = new JObject
        {
            new JProperty("playlistid", playlistid),
            new JProperty("item",
                new JObject
                {
                    new JProperty(item, path)
                })
        };

        // Only a string result counts as success; anything else returns false without refreshing
        // the local copy.
        if (client.CallAndReturnObjectAsync("Playlist.Add", parameters, false).Result is not string)
            return false;
        RefreshPlaylist(playlistid);
        return true;
    }

    public bool Clear(int playlistid)
    {
        var parameters = new JObject
        {
            new JProperty("playlistid", playlistid)
        };

        if (client.CallAndReturnObjectAsync("Playlist.Clear", parameters, false).Result is not string)
            return false;
        RefreshPlaylist(playlistid);
        return true;
    }

    public bool Remove(int item, int playlistid)
    {
        var parameters = new JObject
        {
            new JProperty("playlistid", playlistid),
            new JProperty("position", item)
        };

        if (client.CallAndReturnObjectAsync("Playlist.Remove", parameters, false).Result is not string)
            return false;
        RefreshPlaylist(playlistid);
        return true;
    }

    public bool Swap(int playlistid, int pos1, int pos2)
    {
        var parameters = new JObject
        {
            new JProperty("playlistid", playlistid),
            new JProperty("position1", pos1),
            new JProperty("position2", pos2)
        };

        // Unlike Add, Clear and Remove, any non-null result is taken as success here.
        if (client.CallAndReturnObjectAsync("Playlist.Swap", parameters, false).Result == null)
            return false;
        // Keeps the player's position on the same item: with pos1 = 2, pos2 = 5 and current
        // position 2, it becomes 5; a position on neither slot is left unchanged.
        if (pos1 == client.Player.PlayListPosition)
            client.Player.PlayListPosition = pos2;
        else if (pos2 == client.Player.PlayListPosition)
            client.Player.PlayListPosition = pos1;
        // Raised even when the position did not change.
        mDevice.Host.ForcePropertyChange("PlayListPosition");
        RefreshPlaylist(playlistid);
        return true;
    }

    public void UpdatePlayLists()
    {
        // Refreshes all three playlists in order, with one change notification after each, and
        // each GetItems call blocks on its own request.
        AudioPlaylist = GetItems(0);
        mDevice.Host.ForcePropertyChange("AudioPlaylist");
        VideoPlaylist = GetItems(1);
        mDevice.Host.ForcePropertyChange("VideoPlaylist");
        PicturesPlaylist = GetItems(2);
        mDevice.Host.ForcePropertyChange("PicturesPlaylist");
    }

    public void RefreshPlaylist(int id)
    {
        // Ids outside 0 to 2 do nothing.
        switch (id)
        {
            case 0:
                AudioPlaylist = GetItems(0);
                mDevice.Host.ForcePropertyChange("AudioPlaylist");
                break;
            case 1:
                VideoPlaylist = GetItems(1);
                mDevice.Host.ForcePropertyChange("VideoPlaylist");
                break;
            case 2:
                PicturesPlaylist = GetItems(2);
                mDevice.Host.ForcePropertyChange("PicturesPlaylist");
                break;
        }
    }

    #endregion
}
