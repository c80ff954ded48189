/*
 * Mirrors the state of a remote media player and sends it playback commands, each a single
 * blocking JSON-RPC call. State arrives two ways. UpdatePlayerStateAsync queries the active player
 * and then its properties and current item. The On* handlers apply pushed changes. Each state
 * change is followed by ForcePropertyChange on the owning device's Host with the property's name,
 * so listeners refresh.
 */
using RenriLia.XBMC.Common;
using RenriLia.XBMC.Common.Media;
using RenriLia.XBMC.Driver;
using RenriLia.XBMC.JsonRpc;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace RenriLia.XBMC.XBMC
{
    public class XbmcPlayer : XbmcJsonRpcNamespace
    {
        #region Construction

        /// <summary>
        /// Starts with empty title and thumbnail, zero position and playlist position -1.
        /// PlayerState keeps the enum's default value until a query or event sets it.
        /// </summary>
        internal XbmcPlayer(XBMCRemote device, XbmcDriver client)
            : base(client)
        {
            mDevice = device;
            Label = "";
            Thumbnail = "";
            Position = 0;
            PlayListPosition = -1;
        }

        #endregion Construction

        #region Properties

        public XbmcPlayerState PlayerState { get; set; }
        public int PlayerId { get; set; }
        public string Label { get; set; }
        public int Duration { get; set; }

        public string Thumbnail { get; set; }
        /// <summary>
        /// Holds progress as a percentage from 0 to 100, not a time. It is fed by the percentage
        /// property or computed in OnPlaybackSeek.
        /// </summary>
        public double Position { get; set; }
        public int PlayListPosition { get; set; }
        public AudioDetailsSong Song { get; set; }

        /// <summary>
        /// Repeat, Shuffle and Speed are read-only from outside. Only OnPropertyChanged and the On*
        /// handlers write their backing fields.
        /// </summary>
        public XbmcRepeatState Repeat
        {
            get
            {
                return mRepeat;
            }
        }

        public bool Shuffle
        {
            get
            {
                return mShuffle;
            }
        }

        public int Speed
        {
            get
            {
                return mSpeed;
            }
        }

        #endregion Properties

        #region Public

        public async Task UpdatePlayerStateAsync()
        {
            await GetActivePlayersAsync();
        }

        /// <summary>
        /// Resets PlayerId to -1 before the query, so -1 means no active player. A null result
        /// changes nothing more and fires no notification. An empty array leaves -1 and marks the
        /// player Unavailable.
        /// </summary>
        private async Task GetActivePlayersAsync()
        {
            PlayerId = -1;
            var result = await client.CallAndReturnObjectAsync("Player.GetActivePlayers", null, false);
            if (result != null)
            {
                // With several active players, each id is assigned in turn, so the last entry wins
                // and a PlayerId change fires once per entry.
                foreach (JObject obj in (JArray)result)
                {
                    PlayerId = (int)obj["playerid"];
                    mDevice.Host.ForcePropertyChange("PlayerId");
                }

                if (PlayerId == -1)
                {
                    PlayerState = XbmcPlayerState.Unavailable;
                    mDevice.Host.ForcePropertyChange("PlayerState");
                }
                else
                {
                    // Both calls are started without being awaited. This method, and so
                    // UpdatePlayerStateAsync, can finish before the properties and item arrive.
                    GetPropertiesAsync();
                    GetItemAsync();
                }
            }
        }

        private async Task GetPropertiesAsync()
        {
            if (PlayerId != -1)
            {
                // Requests exactly the keys that OnPropertyChanged applies, so the reply is handed
                // straight to it.
                var parameters = new JObject 
                { 
                    { "playerid", PlayerId }, 
                    { "properties", new JArray("percentage", "shuffled", "repeat", "position", "speed", "totaltime") } 
                };
                var result = await client.CallAndReturnObjectAsync("Player.GetProperties", parameters, false) as JObject;
                if (result != null)
                {
                    OnPropertyChanged(result);
                }
            }
        }

        private async Task GetItemAsync()
        {
            if (PlayerId != -1)
            {
                var parameters = new JObject
                {
                    { "playerid", PlayerId },
                    { "properties", new JArray("title", "album", "artist", "thumbnail") }
                };
                var result = await client.CallAndReturnObjectAsync("Player.GetItem", parameters, false) as JObject;
                if (result != null)
                {
                    // The item's label becomes Label but is announced as "Title", so listeners
                    // must watch that name.
                    Label = (string)result["item"]["label"];
                    Thumbnail = (string)result["item"]["thumbnail"];
                    this.mDevice.Host.ForcePropertyChange("Title");
                    this.mDevice.Host.ForcePropertyChange("Thumbnail");
                }
            }
            else
            {
                // With no player these fields are cleared without any change notification.
                Label = "";
                Thumbnail = "";
            }
        }

        public void OpenFile(string path)
        {
            var obj = new JObject { { "item", new JObject { { "file", path } } } };
            client.CallAsync("Player.Open", obj, 5000).GetAwaiter().GetResult();
        }

        public void OpenPlaylist(int playlistid, int position)
        {
            var obj = new JObject { { "item", new JObject { { "playlistid", playlistid }, { "position", position } } } };
            client.CallAsync("Player.Open", obj, 5000).GetAwaiter().GetResult();
        }

        public void PlayPause()
        {
            // These commands send positional parameters as an object array, with the cached
            // PlayerId first.
            client.CallAsync("Player.PlayPause", new object[] { PlayerId }, 5000).GetAwaiter().GetResult();
        }

        public void SetSpeed(int speed)
        {
            client.CallAsync("Player.SetSpeed", new object[] { PlayerId, speed }, 5000).GetAwaiter().GetResult();
        }

        public void GoTo(int id, int position)
        {
            // Takes the player id from the caller instead of the cached PlayerId. GoNext and
            // GoPrevious pass the strings next and previous in place of a numeric position.
            client.CallAsync("Player.GoTo", new object[] { id, position }, 5000).GetAwaiter().GetResult();
        }

        public void GoNext()
        {
            client.CallAsync("Player.GoTo", new object[] { PlayerId, "next" }, 5000).GetAwaiter().GetResult();            
        }

        public void GoPrevious()
        {
            client.CallAsync("Player.GoTo", new object[] { PlayerId, "previous" }, 5000).GetAwaiter().GetResult();
        }

        public void Stop()
        {
            client.CallAsync("Player.Stop", new object[] { PlayerId }, 5000).GetAwaiter().GetResult();
        }

        public void SetRepeat(XbmcRepeatState repeat)
        {
            // Any value other than RepeatAll or RepeatOne is sent as off. OnPropertyChanged maps
            // the strings back the same way.
            string param = "off";
            if (repeat == XbmcRepeatState.RepeatAll)
            {
                param = "all";
            }
            else if (repeat == XbmcRepeatState.RepeatOne)
            {
                param = "one";
            }

            client.CallAsync("Player.SetRepeat", new object[] { PlayerId, param }, 5000).GetAwaiter().GetResult();
        }

        public void SetShuffle(bool shuffle)
        {
            client.CallAsync("Player.SetShuffle", new object[] { PlayerId, shuffle }, 5000).GetAwaiter().GetResult();
        }

        public void Seek(double value)
        {
            client.CallAsync("Player.Seek", new object[] { PlayerId, value }, 5000).GetAwaiter().GetResult();
        }

        #endregion Public

        #region Internal

        internal void OnPause()
        {
            PlayerState = XbmcPlayerState.Paused;
            mDevice.Host.ForcePropertyChange("PlayerState");
        }

        /// <summary>
        /// obj must contain player.playerid and player.speed, or the casts throw. After the pushed
        /// values are stored, the active player is re-queried to load its properties and item.
        /// </summary>
        internal async Task OnPlayAsync(JObject obj)
        {
            PlayerState = XbmcPlayerState.Playing;
            mDevice.Host.ForcePropertyChange("PlayerState");

            // get player data
            PlayerId = (int)obj["player"]["playerid"];
            mDevice.Host.ForcePropertyChange("PlayerId");

            mSpeed = (int)obj["player"]["speed"];
            mDevice.Host.ForcePropertyChange("Speed");

            Position = 0;
            mDevice.Host.ForcePropertyChange("Position");

            await UpdatePlayerStateAsync();
        }

        /// <summary>
        /// Returns each cached field to its stopped value and announces it. Label is again
        /// announced as Title.
        /// </summary>
        internal void OnPlaybackStopped()
        {
            PlayerState = XbmcPlayerState.Unavailable;
            mDevice.Host.ForcePropertyChange("PlayerState");

            PlayerId = 0;
            mDevice.Host.ForcePropertyChange("PlayerId");

            mSpeed = 0;
            mDevice.Host.ForcePropertyChange("Speed");

            Position = 0;
            mDevice.Host.ForcePropertyChange("Position");

            Duration = 0;
            mDevice.Host.ForcePropertyChange("Duration");

            Label = "";
            mDevice.Host.ForcePropertyChange("Title");

            Thumbnail = "";
            mDevice.Host.ForcePropertyChange("Thumbnail");
        }

        internal void OnPlaybackSeek(double position)
        {
            // Turns an absolute position into a percentage of Duration. For example, 30 with
            // Duration 120 gives (30 / 120) * 100 = 25. Duration is converted to double, so a
            // Duration of 0 yields Infinity or NaN rather than an exception.
            Position = (position / Duration) * 100.0;
            mDevice.Host.ForcePropertyChange("Position");
        }

        internal void OnPlaybackSpeedChanged(double speed)
        {
            mSpeed = (int)speed;
            mDevice.Host.ForcePropertyChange("Speed");
            // The returned task is not awaited, so the refresh continues after this method
            // returns.
            UpdatePlayerStateAsync();
        }

        /// <summary>
        /// Applies only the keys present in obj and leaves other fields unchanged. Each applied key
        /// raises its own notification.
        /// </summary>
        public void OnPropertyChanged(JObject obj)
        {
            if (obj["percentage"] != null)
            {
                Position = (double)obj["percentage"];
                mDevice.Host.ForcePropertyChange("Position");
            }

            if (obj["position"] != null)
            {
                // Read as float and truncated toward zero, so 2.9 becomes 2.
                PlayListPosition = (int)(float)obj["position"];
                mDevice.Host.ForcePropertyChange("PlayListPosition");
            }

            if (obj["speed"] != null)
            {
                mSpeed = (int)(float)obj["speed"];
                mDevice.Host.ForcePropertyChange("Speed");
                // Only speed 1 counts as Playing. A speed of 0, a negative speed or a speed such
                // as 2 all report Paused.
                PlayerState = mSpeed == 1 ? XbmcPlayerState.Playing : XbmcPlayerState.Paused;
                mDevice.Host.ForcePropertyChange("PlayerState");
            }

            if (obj["shuffled"] != null)
            {
                bool newShuffleValue = (bool)obj["shuffled"];
                // A changed value reloads the playlist for PlayerId, while an unchanged one does
                // not. Because mShuffle starts false, a first report of true also reloads.
                if (mShuffle != newShuffleValue)
                {
                    client.Playlist.RefreshPlaylist(PlayerId);
                }

                mShuffle = newShuffleValue;
                // For player id 2, Shuffle is stored as false whatever the server reports. The
                // reload decision above still used the reported value.
                if (PlayerId == 2)
                {
                    mShuffle = false;
                }
                mDevice.Host.ForcePropertyChange("Shuffle");
            }

            if (obj["totaltime"] != null)
            {
                if (obj["totaltime"] != null)
                {
                    // Converts hours, minutes and seconds into whole seconds. For example, 1 h 2
                    // min 3 s gives 3723.
                    TimeSpan time = new TimeSpan((int)obj["totaltime"]["hours"], (int)obj["totaltime"]["minutes"], (int)obj["totaltime"]["seconds"]);
                    Duration = (int)time.TotalSeconds;
                }
                mDevice.Host.ForcePropertyChange("Duration");
            }

            if (obj["repeat"] != null)
            {
                // Any string other than all or one falls back to NoRepeat.
                if ((string)obj["repeat"] == "all")
                {
                    mRepeat = XbmcRepeatState.RepeatAll;
                }
                else if ((string)obj["repeat"] == "one")
                {
                    mRepeat = XbmcRepeatState.RepeatOne;
                }
                else
                {
                    mRepeat = XbmcRepeatState.NoRepeat;
                }
                mDevice.Host.ForcePropertyChange("Repeat");
            }
        }

        #endregion Internal

        #region Private

        /// <summary>
        /// Is the owning remote, whose Host receives every property-change notification.
        /// </summary>
        private readonly XBMCRemote mDevice;
        private XbmcRepeatState mRepeat;
        private bool mShuffle;
        private int mSpeed;

        #endregion Private
    }
}
