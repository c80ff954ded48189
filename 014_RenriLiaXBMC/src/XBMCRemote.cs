/*
 * Exposes a remote media center as a configurable device node: connection settings, live player
 * values, library queries, playlist editing and remote-control input all go through the XbmcDriver
 * that OnInit creates. OnCreate fills in default settings and OnInit must run before any
 * driver-backed member is used, because the driver field stays null until then. Most readable
 * values check Connected first and return a neutral value (0, false, "" or an empty list) when it
 * is false. Writable values forward to the driver only while PropertiesSetterActionEnabled is
 * true, but always raise a change notification. Adding to a playlist samples its length first so
 * playback can begin at the new items.
 */
using BOSCommon.Drivers.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using RenriLia.XBMC.Common;
using RenriLia.XBMC.Common.Media;
using RenriLia.XBMC.Driver;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web;

namespace RenriLia.XBMC
{
    [Serializable, NodeInfo(DisplayName = "Kodi", Icon = "XBMC.svg", Info = "Controls XBMC media center solution for Windows, OSX and Linux.", Controls = "RenriLia.XBMC.Controls.NowPlaying, RenriLia.XBMC;RenriLia.XBMC.Controls.Remote, RenriLia.XBMC;RenriLia.XBMC.Controls.Library, RenriLia.XBMC;RenriLia.XBMC.Controls.Playlist, RenriLia.XBMC",
        Parents = "DorroFen.Devices, DorroFen", DefaultTemplate = "Kodi")]
    public class XBMCRemote : NodeBaseDevice
    {
        /// <summary>
        /// Returns the driver field as it stands, so this is null until OnInit has run.
        /// </summary>
        public override BOSCommon.Drivers.Common.IDriver Driver => mXbmc;

        /// <summary>
        /// Serialization constructor; all restoring is left to the base class.
        /// </summary>
        public XBMCRemote(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public XBMCRemote()
        { }

        /// <summary>
        /// Base initialisation runs first, then the defaults are assigned on top of it: HTTP port
        /// 8080, TCP port 9090, user name "kodi", an empty password, and the power-on, power-off
        /// and video features switched on.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            TCPPort = 9090;
            // A fresh, empty reference is assigned here so that WakeUp can read
            // WindowsClient.ReferencedHost without first checking WindowsClient for null.
            WindowsClient = new NodeReference();

            Port = 8080;
            TCPPort = 9090;
            Username = "kodi";
            Password = "";

            EnablePowerOn = true;
            EnablePowerOff = true;

            EnableVideo = true;
        }

        /// <summary>
        /// Created in OnInit and shared by every driver-backed member below; members that test
        /// Connected first never touch it while disconnected.
        /// </summary>
        private XbmcDriver mXbmc;

        /// <summary>
        /// Host part of the image URL that ImageString builds.
        /// </summary>
        private string ip;
        /// <summary>
        /// IP address of XBMC media center.
        /// </summary>
        [NodeSetting(DisplayName = "IP", Validator = "Common.IPAddressValidator", Description = "IP address of XBMC media center.")]
        public string IP
        {
            get { return ip; }
            set
            {
                ip = value;
                OnPropertyChanged("IP");
            }
        }

        private int port;
        /// <summary>
        /// Port for accessing the XBMC media center.
        /// </summary>
        [NodeSetting(DisplayName = "Port", Description = "Port for accessing the XBMC media center via HTTP.")]
        public int Port
        {
            get { return port; }
            set
            {
                port = value;
                OnPropertyChanged("Port");
            }
        }

        /// <summary>
        /// Stored and announced like the other settings; within this class it is only assigned
        /// defaults and never read back.
        /// </summary>
        private int mTcpPort;
        /// <summary>
        /// Port for accessing the XBMC media center by TCP Json API.
        /// </summary>
        [NodeSetting(DisplayName = "TCP Port", Description = "Port for accessing the XBMC media center via JSON API.")]
        public int TCPPort
        {
            get { return mTcpPort; }
            set
            {
                mTcpPort = value;
                OnPropertyChanged("TCPPort");
            }
        }

        /// <summary>
        /// Sent together with Password on the image request in ImageString.
        /// </summary>
        private string username;
        /// <summary>
        /// Remote control username.
        /// </summary>
        [NodeSetting(DisplayName = "Username", Description = "Remote control username")]
        public string Username
        {
            get { return username; }
            set
            {
                username = value;
                OnPropertyChanged("Username");
            }
        }


        private string password;
        /// <summary>
        /// Remote control password.
        /// </summary>
        [NodeSetting(DisplayName = "Password", PasswordField = true, Description = "Remote control password")]
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// MAC address used for wake up on Lan
        /// </summary>
        private string macAddress;
        /// <summary>
        /// MAC address of XBMC media center.
        /// </summary>
        [NodeSetting(DisplayName = "MAC Address", Category = "Wake up on LAN", Description = "MAC address of the XBMC media center computer used for wake up on LAN packet. MAC Address must contain 6 bytes separated by colon (i.e. 00:00:00:00:00:00).")]
        public string MACAddress
        {
            get { return macAddress; }
            set
            {
                macAddress = value;
                OnPropertyChanged("MACAddress");
            }
        }

        /// <summary>
        /// This flag and the two after it are plain stored settings; nothing in this class reads
        /// them, and each setter only raises its change notification.
        /// </summary>
        private bool enablePowerOn;
        [NodeSetting(DisplayName = "Enable Power On", Category = "Features", Description = "Show 'Start' button to wake up on LAN or start from bOS Client Windows.")]
        public bool EnablePowerOn
        {
            get { return enablePowerOn; }
            set
            {
                enablePowerOn = value;
                OnPropertyChanged("EnablePowerOn");
            }
        }

        private bool enablePowerOff;
        [NodeSetting(DisplayName = "Enable Power Off", Category = "Features", Description = "Show power off button in player control.")]
        public bool EnablePowerOff
        {
            get { return enablePowerOff; }
            set
            {
                enablePowerOff = value;
                OnPropertyChanged("EnablePowerOff");
            }
        }

        private bool enableVideo;
        [NodeSetting(DisplayName = "Enable Video", Category = "Features", Description = "Show video and pictures in playlist and library controls.")]
        public bool EnableVideo
        {
            get { return enableVideo; }
            set
            {
                enableVideo = value;
                OnPropertyChanged("EnableVideo");
            }
        }

        /// <summary>
        /// Read by WakeUp, which starts the media center program on the referenced host when one is
        /// set.
        /// </summary>
        private NodeReference windowsClient;
        /// <summary>
        /// Reference to windows computer running bOS client service
        /// </summary>
        [NodeSetting(DisplayName = "Windows Client", Category = "Start from bOS Client Windows", Description = "Windows computer name of the XBMC media center running bOS Client application. XBMC is started through bOS Client.", ObjectReferenceTypeFilter = "DorroFen.ClientDevices.WindowsClient, DorroFen")]
        public NodeReference WindowsClient
        {
            get { return windowsClient; }
            set { windowsClient = value; 
                  OnPropertyChanged("WindowsClient"); }
        }

        /// <summary>
        /// Mute state;
        /// </summary>
        [NodeValue(DisplayName = "Mute", Description = "Mute state.", Template = "Mute")]
        public bool Mute
        {
            // The && short-circuits, so mXbmc is never dereferenced while disconnected, and the
            // value reads false in that case.
            get { return Connected && mXbmc.Xbmc.Muted; }
            set
            {
                // The driver is called only when setter actions are enabled; the change
                // notification is raised either way, so the value can be announced without sending
                // a command.
                if(PropertiesSetterActionEnabled)
                    mXbmc.Xbmc.SetMute(value);
                OnPropertyChanged("Mute");
            }
        }

        /// <summary>
        /// Volume
        /// </summary>
        [NodeValue(DisplayName = "Volume", Description = "Volume setting.", Template = "Volume [%]")]
        public int Volume
        {
            // Reads 0 while disconnected, the same value as a real volume of zero.
            get { return Connected ? mXbmc.Xbmc.Volume : 0; }
            set
            {
                if (PropertiesSetterActionEnabled)
                    mXbmc.Xbmc.SetVolume(value);
                OnPropertyChanged("Volume");
            }
        }

        /// <summary>
        /// player state
        /// </summary>
        [NodeValue(DisplayName = "Player State", Description = "Current player state (0 = Unavailable, 1 = Playing, 2 = Paused).", ReadOnly = true)]
        public int PlayerState
        {
            // The player's state enum is cast to int; while disconnected it reads 0, the same
            // number the attribute gives for an unavailable player.
            get { return Connected ? (int)mXbmc.Player.PlayerState : 0; }
        }

        /// <summary>
        /// speed
        /// </summary>
        [NodeValue(ReadOnly = true)]
        public int Speed
        {
            // The setter forwards the new speed to the player only while setter actions are
            // enabled.
            get { return Connected ? mXbmc.Player.Speed : 0; }
            set
            {
                if (PropertiesSetterActionEnabled)
                    mXbmc.Player.SetSpeed(value);
                OnPropertyChanged("Speed");
            }
        }

        /// <summary>
        /// Title
        /// </summary>
        [NodeValue(DisplayName = "Title", Description = "Volume setting.", ReadOnly = true)]
        public string Title
        {
            get { return Connected ? mXbmc.Player.Label : ""; }
        }

        /// <summary>
        /// Thumbnail
        /// </summary>
        [NodeValue(ReadOnly = true, Hidden = true)]
        public string Thumbnail
        {
            get { return Connected ? mXbmc.Player.Thumbnail : ""; }
        }

        /// <summary>
        /// Image string
        /// </summary>
        [NodeFunction(Hidden = true)]
        public string ImageString()
        {
            byte[] res = mXbmc.GetImageAsync("http://" + IP + ":" + Port.ToString() + "/image/" + HttpUtility.UrlEncode(mXbmc.Player.Thumbnail), Username, Password).GetAwaiter().GetResult();
            // A null download result passes through as null rather than as an empty string; any
            // byte array, including an empty one, is returned as Base64.
            if(res == null)
                return null;
            return "" + Convert.ToBase64String(res);
        }

        /// <summary>
        /// Current time position 0-1
        /// </summary>
        [NodeValue(ReadOnly = true, Hidden = true)]
        public double Position
        {
            // The setter passes the value to Seek unchanged, so it uses the same scale as the
            // getter.
            get { return Connected ? mXbmc.Player.Position : 0; }
            set
            {
                if (PropertiesSetterActionEnabled)
                    mXbmc.Player.Seek(value);
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Duration in seconds
        /// </summary>
        [NodeValue(ReadOnly = true, Hidden = true)]
        public int Duration
        {
            get { return Connected ? mXbmc.Player.Duration : 0; }
        }

        /// <summary>
        /// Playlist position
        /// </summary>
        [NodeValue(ReadOnly = true, Hidden = true)]
        public int PlayListPosition
        {
            get { return Connected ? mXbmc.Player.PlayListPosition : 0; }
        }

        /// <summary>
        /// Repeat state
        /// </summary>
        [NodeValue(ReadOnly = true, Hidden = true)]
        public int Repeat
        {
            // The int is cast straight to XbmcRepeatState. A C# enum cast does not check its
            // range, so numbers with no named member still reach SetRepeat.
            get { return Connected ? (int)mXbmc.Player.Repeat : 0; }
            set
            {
                if (PropertiesSetterActionEnabled)
                    mXbmc.Player.SetRepeat((XbmcRepeatState)value);
                OnPropertyChanged("Repeat");
            }
        }

        /// <summary>
        /// Shuffle state
        /// </summary>
        [NodeValue(ReadOnly = true, Hidden = true)]
        public bool Shuffle
        {
            // Reads false while disconnected; the setter forwards to SetShuffle only while setter
            // actions are enabled.
            get { return Connected && mXbmc.Player.Shuffle; }
            set
            {
                if (PropertiesSetterActionEnabled)
                    mXbmc.Player.SetShuffle(value);
                OnPropertyChanged("Shuffle");
            }
        }

        /// <summary>
        /// Player id
        /// </summary>
        [NodeValue(DisplayName = "Player Id", Description = "Current player ID (-1 = unavailable, 0 = Audio, 1 = Video).", ReadOnly = true)]
        public int PlayerId
        {
            // While disconnected this reads 0, not -1. PlayPause and OpenPlaylist compare it
            // against -1 and against playlist ids.
            get { return Connected ? mXbmc.Player.PlayerId : 0; }
        }


        /// <summary>
        /// Get audio sources
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<XbmcFileSource> GetAudioSources()
        {
            // Each of the three source queries returns a new empty list when disconnected instead
            // of calling the driver.
            return Connected ? mXbmc.Files.GetSources(Common.Media.XbmcMediaType.Audio) : new List<XbmcFileSource>();
        }

        /// <summary>
        /// Get video sources
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<XbmcFileSource> GetVideoSources()
        {
            return Connected ? mXbmc.Files.GetSources(Common.Media.XbmcMediaType.Video) : new List<XbmcFileSource>();
        }

        /// <summary>
        /// Get picture sources
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<XbmcFileSource> GetPictureSources()
        {
            return Connected ? mXbmc.Files.GetSources(Common.Media.XbmcMediaType.Picture) : new  List<XbmcFileSource>();
        }

        /// <summary>
        /// Get Audio Library Menu
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<XbmcAudioLibraryMenu> GetAudioLibraryMenu()
        {
            // These labels feed GetAudioLibraryMenuItem. "Albums" matches none of its cases and
            // falls to the default branch, which also returns all albums.
            return new List<XbmcAudioLibraryMenu> {
                                        new XbmcAudioLibraryMenu("Albums"),
                                        new XbmcAudioLibraryMenu("Songs"),
                                        new XbmcAudioLibraryMenu("Artists"),
                                        new XbmcAudioLibraryMenu("Recently added albums"),
                                        new XbmcAudioLibraryMenu("Recently added songs"),
                                        new XbmcAudioLibraryMenu("Recently played albums"),
                                        new XbmcAudioLibraryMenu("Recently played songs") };
        }

        [NodeFunction(Hidden = true)]
        public List<XbmcVideoLibraryMenu> GetVideoLibraryMenu()
        {
            // Every label here matches a case in GetVideoLibraryMenuItem.
            return new List<XbmcVideoLibraryMenu> {
                                        new XbmcVideoLibraryMenu("Movies"),
                                        new XbmcVideoLibraryMenu("TV Shows"),
                                        new XbmcVideoLibraryMenu("Recently added movies"),
                                        new XbmcVideoLibraryMenu("Recently added episodes") };
        }


        /// <summary>
        /// Audio playlist
        /// </summary>
        [NodeValue(Hidden = true)]
        public List<object> AudioPlaylist
        {
            // Playlist ids used throughout are 0 for audio, 1 for video and 2 for pictures,
            // matching these three properties.
            get { return Connected ? mXbmc.Playlist.AudioPlaylist : new List<object>(); }
        }

        /// <summary>
        /// Video playlist
        /// </summary>
        [NodeValue(Hidden = true)]
        public List<object> VideoPlaylist
        {
            get { return Connected ? mXbmc.Playlist.VideoPlaylist : new List<object>(); }
        }

        /// <summary>
        /// Pictures playlist
        /// </summary>
        [NodeValue(Hidden = true)]
        public List<object> PicturesPlaylist
        {
            get { return Connected ? mXbmc.Playlist.PicturesPlaylist : new List<object>(); }
        }

        /// <summary>
        /// Power control
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void PowerFunction(int value)
        {
            // 1 sleeps, 2 shuts down and 3 quits the program; any other value is ignored without
            // error.
            switch(value)
            {
                case 1: Sleep(); break;
                case 2: Shutdown(); break;
                case 3: Quit(); break;
            }
        }

        /// <summary>
        /// Libraru function
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void LibraryFunction(int value)
        {
            // 1 and 2 scan and clean the audio library, 3 and 4 do the same for video; other
            // values do nothing.
            switch (value)
            {
                case 1: mXbmc.Library.Audio.Scan(); break;
                case 2: mXbmc.Library.Audio.Clean(); break;
                case 3: mXbmc.Library.Video.Scan(); break;
                case 4: mXbmc.Library.Video.Clean(); break;
            }
        }

        /// <summary>
        /// Holds the last path written to PlayFile; the getter returns it whether or not that file
        /// is still playing.
        /// </summary>
        private string mLastPlayed;
        [NodeValue(DisplayName = "Play File", Description = "Open playback of single file.")]
        public string PlayFile
        {
            get { return mLastPlayed; }
            set
            {
                // The value is stored and announced before the file is opened. A setter call with
                // actions disabled records the path without starting playback.
                mLastPlayed = value;
                OnPropertyChanged("PlayFile");
                if (PropertiesSetterActionEnabled)
                    OpenFile(mLastPlayed);
            }
        }

        /// <summary>
        /// The driver is created only after base initialisation and is given this node. Any member
        /// that dereferences mXbmc without a Connected check fails before this point.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            mXbmc = new XbmcDriver(this);
        }

        /// <summary>
        /// Gets playlist count
        /// </summary>
        private int GetPlayListCount(int playlistid)
        {
            // Counts through the Connected-guarded playlist properties, so a disconnected node
            // reports 0. Unknown ids also give 0.
            if (playlistid == 0)
                return AudioPlaylist.Count;
            else if (playlistid == 1)
                return VideoPlaylist.Count;
            else if (playlistid == 2)
                return PicturesPlaylist.Count;
            return 0;
        }

        /// <summary>
        /// Starts playback only when no player is active (PlayerState 0), so adding items while
        /// something plays never interrupts it. The playlist id selects which of the three
        /// playlists is opened at the first item added (positions count from 0); ids outside 0 to 2 do nothing.
        /// </summary>
        private void StartPlay(int playlistid, int prevCount)
        {
            if (playlistid == 0 && PlayerState == 0)
                OpenPlaylist(0, prevCount);
            if (playlistid == 1 && PlayerState == 0)
                OpenPlaylist(1, prevCount);
            if (playlistid == 2 && PlayerState == 0)
                OpenPlaylist(2, prevCount);
        }

        [NodeFunction(Hidden = true)]
        public void GetDirectoryAsync(string path, int type)
        {
            // Blocks until the driver's directory request completes and returns nothing. No
            // listing is handed back from here; GetDirectoryResult is a separate value.
            mXbmc.Files.GetDirectoryAsync(path, (Common.Media.XbmcMediaType)type).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Backing field for GetDirectoryResult; its setter raises a change notification each time
        /// it is assigned.
        /// </summary>
        private List<XbmcFile> getDirectoryResult;

        [NodeValue(Hidden = true)]
        public List<XbmcFile> GetDirectoryResult
        {
            get { return getDirectoryResult; }
            set
            {
                getDirectoryResult = value;
                OnPropertyChanged("GetDirectoryResult");
            }
        }



        /// <summary>
        /// Returns playlist menu items
        /// </summary>
        [NodeFunction(Hidden = true)]
        public IEnumerable GetAudioLibraryMenuItem(string label)
        {
            // Passing -1 for every id requests albums, songs or artists with no artist, album or
            // genre filter applied.
            switch (label)
            {
                // Labels are matched exactly and case-sensitively; any label with no case,
                // including null, returns all albums.
                case "Audio": return GetAlbums(-1, -1);
                case "Songs": return GetSongs(-1, -1, -1);
                case "Artists": return GetArtists(-1);
                case "Genres": return GetGenres();
                case "Recently added albums": return GetRecentlyAddedAlbums();
                case "Recently added songs": return GetRecentlyAddedSongs();
                case "Recently played albums": return GetRecentlyPlayedAlbums();
                case "Recently played songs": return GetRecentlyPlayedSongs();
                default: return GetAlbums(-1, -1);
            }
        }

        [NodeFunction(Hidden = true)]
        public IEnumerable GetVideoLibraryMenuItem(string label)
        {
            switch (label)
            {
                case "Movies": return GetMovies();
                case "TV Shows": return GetTvShows();
                case "Recently added movies": return GetRecentlyAddedMovies();
                case "Recently added episodes": return GetRecentlyAddedEpisodes();
                default: return GetMovies();
            }
        }

        /// <summary>
        /// Search audio library
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<AudioDetailsBase> SearchAudioLibrary(string searchString)
        {
            // Results are appended in a fixed order, artists then albums then songs, with no
            // de-duplication. A search that matches nothing in all three returns an empty list.
            List<AudioDetailsBase> ret = new List<AudioDetailsBase>();
            ret.AddRange(mXbmc.Library.Audio.SearchArtists(searchString));
            ret.AddRange(mXbmc.Library.Audio.SearchAlbums(searchString));
            ret.AddRange(mXbmc.Library.Audio.SearchSongs(searchString));
            return ret;
        }

        /// <summary>
        /// The library calls below return the driver's lists as they are. Unlike the player values,
        /// they do not check Connected first.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<AudioDetailsAlbum> GetAlbums(int artistid, int genreid)
            => mXbmc.Library.Audio.GetAlbums(artistid, genreid);

        [NodeFunction(Hidden = true)]
        public List<AudioDetailsArtist> GetArtists(int genreid)
            => mXbmc.Library.Audio.GetArtists(genreid);

        [NodeFunction(Hidden = true)]
        public List<AudioDetailsSong> GetSongs(int albumid, int artistid, int genreid)
            => mXbmc.Library.Audio.GetSongs(albumid, artistid, genreid);

        [NodeFunction(Hidden = true)]
        public List<AudioDetailsGenre> GetGenres()
            => mXbmc.Library.Audio.GetGenres();

        [NodeFunction(Hidden = true)]
        public List<VideoDetailsMovie> GetMovies()
            => mXbmc.Library.Video.GetMovies();

        [NodeFunction(Hidden = true)]
        public List<VideoDetailsTvShow> GetTvShows()
            => mXbmc.Library.Video.GetTvShows();

        [NodeFunction(Hidden = true)]
        public List<VideoDetailsSeason> GetSeasons(int tvshowid)
            => mXbmc.Library.Video.GetTvSeasons(tvshowid);

        [NodeFunction(Hidden = true)]
        public List<VideoDetailsEpisode> GetEpisodes(int tvshowid, int season)
            => mXbmc.Library.Video.GetEpisodes(tvshowid, season);

        /// <summary>
        /// These private queries are reached only through the two menu-item functions above.
        /// </summary>
        private List<VideoDetailsEpisode> GetRecentlyAddedEpisodes()
            => mXbmc.Library.Video.GetRecentlyAddedEpisodes();

        private List<VideoDetailsMovie> GetRecentlyAddedMovies()
            => mXbmc.Library.Video.GetRecentlyAddedMovies();

        private List<AudioDetailsBase> GetRecentlyAddedAlbums()
            => mXbmc.Library.Audio.GetRecentlyAddedAlbums();

        private List<AudioDetailsSong> GetRecentlyAddedSongs()
            => mXbmc.Library.Audio.GetRecentlyAddedSongs();

        private List<AudioDetailsBase> GetRecentlyPlayedAlbums()
            => mXbmc.Library.Audio.GetRecentlyPlayedAlbums();

        private List<AudioDetailsSong> GetRecentlyPlayedSongs()
            => mXbmc.Library.Audio.GetRecentlyPlayedSongs();

        [NodeFunction(Hidden = true)]
        public void OpenFile(string path)
        {
            // Opens the path as given; PlayFile calls this when setter actions are enabled.
            mXbmc.Player.OpenFile(path);
        }

        [NodeFunction(Hidden = true)]
        public void OpenPlaylist(int playlistid, int position)
        {
            // When a player is active and its id equals the playlist id (0 audio, 1 video), the
            // call jumps within the running playlist. Otherwise it opens the playlist anew.
            // Example: audio playing with PlayerId 0, OpenPlaylist(0, 5) goes to item 5, while
            // OpenPlaylist(1, 0) opens the video playlist.
            if(PlayerState > 0 && PlayerId == playlistid)
                mXbmc.Player.GoTo(playlistid, position);
            else
                mXbmc.Player.OpenPlaylist(playlistid, position);
        }

        [NodeFunction(Hidden = true)]
        public void Add(string path, int playlistid)
        {
            // The count is taken before adding. Example: if the audio playlist held 3 items, c is
            // 3, and StartPlay passes 3 as the position. That index lies just past the old items,
            // and playback starts there only if nothing was playing.
            int c = GetPlayListCount(playlistid);
            mXbmc.Playlist.Add("file", path, playlistid);
            StartPlay(playlistid, c);
        }

        [NodeFunction(Hidden = true)]
        public void AddArtist(int atristid, int playlistid)
        {
            int c = GetPlayListCount(playlistid);
            // Each Add variant differs only in the key given to the driver ("file", "artistid",
            // "albumid" or "directory") and the value type that goes with it.
            mXbmc.Playlist.Add("artistid", atristid, playlistid);
            StartPlay(playlistid, c);
        }

        [NodeFunction(Hidden = true)]
        public void AddAlbum(int albumid, int playlistid)
        {
            int c = GetPlayListCount(playlistid);
            mXbmc.Playlist.Add("albumid", albumid, playlistid);
            StartPlay(playlistid, c);
        }

        [NodeFunction(Hidden = true)]
        public void AddDirectory(string path, int playlistid)
        {
            int c = GetPlayListCount(playlistid);
            mXbmc.Playlist.Add("directory", path, playlistid);
            StartPlay(playlistid, c);
        }

        /// <summary>
        /// Clears the playlist without checking whether a player is using it.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void ClearPlaylist(int playlistid)
        {
            mXbmc.Playlist.Clear(playlistid);
        }

        /// <summary>
        /// The item index comes before the playlist id here, while SwapItemsInPlaylist takes the
        /// playlist id first.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void DeleteItemInPlaylist(int item, int playlistid)
        {
            mXbmc.Playlist.Remove(item, playlistid);
        }

        [NodeFunction(Hidden = true)]
        public void SwapItemsInPlaylist(int playlistid, int position1, int position2)
        {
            mXbmc.Playlist.Swap(playlistid, position1, position2);
        }


        /// <summary>
        /// Play pause toogle
        /// </summary>
        [NodeFunction(DisplayName = "Play Pause", Description = "Toggles play/pause state od current active player.")]
        public void PlayPause()
        {
            // With no active player (-1), the first non-empty playlist is opened from its start,
            // checked in the order audio, video, pictures. If all three are empty nothing happens.
            // Any other id toggles the running player.
            if (PlayerId == -1)
            {
                if (AudioPlaylist.Count > 0 )
                    mXbmc.Player.OpenPlaylist(0,0);
                else if (VideoPlaylist.Count > 0)
                    mXbmc.Player.OpenPlaylist(1, 0);
                else if (PicturesPlaylist.Count > 0)
                    mXbmc.Player.OpenPlaylist(2, 0);
            }
            else
                mXbmc.Player.PlayPause();
        }

        /// <summary>
        /// Stop playback
        /// </summary>
        [NodeFunction(DisplayName = "Stop Playback", Description = "Stops current active player.")]
        public void StopPlayback()
        {
            // Stop, next and previous act on the current player without checking Connected.
            mXbmc.Player.Stop();
        }

        /// <summary>
        /// Go to next item in playlist
        /// </summary>
        [NodeFunction(DisplayName = "Go Next", Description = "Plays next item in playlist.")]
        public void GoNext()
        {
            mXbmc.Player.GoNext();
        }

        /// <summary>
        /// Go to previous item in playlist
        /// </summary>
        [NodeFunction(DisplayName = "Go Previous", Description = "Plays previous item in playlist.")]
        public void GoPrevious()
        {
            mXbmc.Player.GoPrevious();
        }

        /// <summary>
        /// Computer wake up
        /// </summary>
        [NodeFunction(DisplayName = "Wake Up", Description = "Powers on the computer by sending the wake up on LAN packet.")]
        public void WakeUp()
        {
            // Both start paths can run in one call: a LAN wake packet is sent when a MAC address
            // is set, and the program is also launched on the referenced host when one exists.
            if(!string.IsNullOrEmpty(MACAddress))
                WakeUpOnLan.WakeUp(Host, MACAddress);
            // RunProgram receives three arguments: the fixed program path followed by two empty
            // strings.
            if(WindowsClient.ReferencedHost != null)
                WindowsClient.ReferencedHost.CallFunction("RunProgram", new List<object> { "%ProgramFiles%\\Kodi\\Kodi.exe", "", "" }.ToArray());
        }

        /// <summary>
        /// Computer sleep
        /// </summary>
        [NodeFunction(DisplayName = "Sleep", Description = "Puts the computer into sleep mode.")]
        public void Sleep()
        {
            // Sleep and Shutdown act on the whole computer through the driver's system commands.
            // PowerFunction values 1 and 2 also reach them.
            mXbmc.System.Suspend();
        }

        /// <summary>
        /// Computer shutdown
        /// </summary>
        [NodeFunction(DisplayName = "Shutdown", Description = "Shuts down the computer.")]
        public void Shutdown()
        {
            mXbmc.System.Shutdown();
        }

        /// <summary>
        /// Kodi quit
        /// </summary>
        [NodeFunction(DisplayName = "Quit", Description = "Puts the computer into sleep mode.")]
        public void Quit()
        {
            // Blocks until the quit request completes; only the media center program is closed,
            // not the computer.
            mXbmc.Xbmc.QuitAsync().GetAwaiter().GetResult();
        }

        #region input

        /// <summary>
        /// Home
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void Home()
        {
            mXbmc.Input.Home();
        }

        /// <summary>
        /// Back
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void Back()
        {
            mXbmc.Input.Back();
        }

        /// <summary>
        /// Down
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void Down()
        {
            mXbmc.Input.Down();
        }

        /// <summary>
        /// Left
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void Left()
        {
            mXbmc.Input.Left();
        }

        /// <summary>
        /// Select
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void Ok()
        {
            // Named Ok, but it sends the driver's Select input.
            mXbmc.Input.Select();
        }

        /// <summary>
        /// Right
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void Right()
        {
            mXbmc.Input.Right();
        }

        /// <summary>
        /// Up
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void Up()
        {
            mXbmc.Input.Up();
        }

        [NodeFunction(Hidden = true)]
        public void ContextMenu()
        {
            mXbmc.Input.ContextMenu();
        }

        [NodeFunction(Hidden = true)]
        public void ShowOSD()
        {
            mXbmc.Input.ShowOSD();
        }

        [NodeFunction(Hidden = true)]
        public void SendText(string text)
        {
            // Passes the text to the driver as given; empty or null input is not checked here.
            mXbmc.Input.SendText(text);
        }


        #endregion
    }
}
