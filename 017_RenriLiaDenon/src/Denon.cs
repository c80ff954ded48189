/*
 * Represents one networked speaker as a host node. Settings and values are exposed through node
 * attributes, commands go out through a DenonTCPDriver created in OnInit, and the public Update…
 * and On… methods take in state reported from outside. Setters work in two modes. When
 * PropertiesSetterActionEnabled is false they only store and notify the host. Otherwise, writable
 * values such as Volume, Mute and the enum selectors send a command, and most display values also
 * raise DenonPropertyChanged. A one-second timer advances the playback position locally between
 * position reports, and a background loop sends a heartbeat every ten seconds from start until
 * stop. A speaker that streams from another one can follow that coordinator by subscribing to its
 * DenonPropertyChanged event and mirroring its track, title, thumbnail and status.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using RenriLia.Denon.Common;
using RenriLia.Denon.Driver;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace RenriLia.Denon
{
    /// <summary>
    /// Node lifecycle as used here: OnCreate sets defaults for a new node, OnInit builds the
    /// runtime objects (timer, driver, cancellation source), OnStartAsync resets position values
    /// and starts heartbeats, and OnStopAsync tears the timer and background work down again.
    /// OnConvert relocates a node that is not under DenonSpeakers.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Speaker", Icon = "Speaker.svg", Info = "Denon is the first name in wireless HiFi home audio, offering high-end streaming music speakers, whole-home audio setups, and more.", Controls = "RenriLia.Denon.Controls.NowPlaying, RenriLia.Denon", Parents = "RenriLia.Denon.DenonSpeakers, RenriLia.Denon")]
    public class Denon : NodeBaseDevice
    {
        /// <summary>
        /// Denon TCP driver
        /// </summary>
        DenonTCPDriver _driver;

        /// <summary>
        /// Account settings (SignIn/SignOut of Denon)
        /// </summary>
        Common.AccountSettings _accountSettings;
        /// <summary>
        /// Position info
        /// </summary>
        public PositionInfo CurrentPositionInfo;
        /// <summary>
        /// Replaced with a fresh instance on every OnInit. HandleCoordinatorConnection reads its
        /// URI to find which speaker this one streams from.
        /// </summary>
        public AvTransportData AvTransportData;
        public List<SubscriptionSid> Subscriptions;
        /// <summary>
        /// Matched by GetDenonByUuid when looking up a coordinator. It must be unique among the
        /// master's Speakers, because SingleOrDefault throws when more than one speaker matches.
        /// </summary>
        public string Uuid;

        /// <summary>
        /// _volume and _mute are also written directly by UpdateVolume and UpdateMuteStatus. A
        /// reported value then never passes through the setters, which would send it straight back
        /// to the speaker when PropertiesSetterActionEnabled is true.
        /// </summary>
        int _volume;
        /// <summary>
        /// Often written directly and followed by Host.ForcePropertyChange, which bypasses the
        /// CurrentPosition setter and the DenonPropertyChanged event it raises.
        /// </summary>
        int _currentPosition;
        int _trackDuration;
        bool _mute;
        string _title;
        string _status;
        string _playingStatus;
        string _thumbnail;

        /// <summary>
        /// The enum selectors below look up entries in these lists by the selected name, so each
        /// list must match the names its enum was built from in the Update… methods.
        /// </summary>
        public List<Playlist> mPlaylists;
        public List<Favourite> mFavourites;
        public List<Input> mInputs;
        /// <summary>
        /// Replaced as a whole by UpdateQueue; nothing here edits it in place.
        /// </summary>
        public List<QueueSong> QueueSongList;

        string _qid;
        string _stationName;
        string _nowPlayingType;

        /// <summary>
        /// Created only in OnInit and disposed and set to null in OnStopAsync, which is why other
        /// members reach it through ?.
        /// </summary>
        Timer _trackPositionTimer;

        /// <summary>
        /// Raised synchronously through OnDenonPropertyChanged. Speakers that follow this one as
        /// their coordinator handle it in CoordinatorPropertyChanged.
        /// </summary>
        public event EventHandler<DenonPropertyChangedEventArgs> DenonPropertyChanged;

        /// <summary>
        /// Driver of the speaker
        /// </summary>
        public override IDriver Driver
        {
            // Returns the same object as DenonTCPDriver, so that property's setter raises a change
            // for Driver as well.
            get { return DenonTCPDriver; }
        }

        /// <summary>
        /// Denon TCP driver
        /// </summary>
        public DenonTCPDriver DenonTCPDriver
        {
            get { return _driver; }
            private set
            {
                _driver = value;
                OnPropertyChanged(nameof(Driver));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Account settings (SignIn/SignOut of Denon)
        /// </summary>
        public Common.AccountSettings AccountSettings
        {
            get { return _accountSettings; }
            private set
            {
                _accountSettings = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// List of members of the group if Denon is grouped otherwise empty.
        /// </summary>
        public List<Denon> GroupSpeakerList
        {
            get { return _groupSpeakerList; }
            set
            {
                _groupSpeakerList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Local IP address used to reach the speaker
        /// </summary>
        public string LocalAddress
        {
            // Recomputed on every read from IPAddress and not cached. This is why the IPAddress
            // setter also announces a change of LocalAddress.
            get { return NetworkAddressHelper.GetLocalIP(IPAddress); }
        }

        /// <summary>
        /// Parent Denon master
        /// </summary>
        public DenonMaster DenonMaster
        {
            // Looked up through the host on every access, so it reflects the node's current parent
            // rather than a stored reference.
            get { return (DenonMaster)Host.GetParentObject(typeof(DenonMaster)); }
        }

        /// <summary>
        /// Starts as an empty list, so the getter returns a non-null list until someone assigns
        /// null.
        /// </summary>
        List<Denon> _groupSpeakerList = new List<Denon>();
        private BOSEnum mPlaylistsEnum = new BOSEnum();
        private BOSEnum mFavouritesEnum = new BOSEnum();
        private BOSEnum mInputsEnum = new BOSEnum();
        /// <summary>
        /// The speaker this one currently follows. Only HandleCoordinatorConnection sets it, and
        /// UnsubscribeFromCoordinator detaches the handler and clears it.
        /// </summary>
        private Denon mDenonCoordinator;
        /// <summary>
        /// Counts failed coordinator lookups; it is reset to zero in OnInit and after a successful
        /// lookup.
        /// </summary>
        private int mCoordinatorConnectionRetryCounter = 0;
        /// <summary>
        /// Cancels pending coordinator retry delays. It is created in OnInit and cancelled and
        /// disposed in OnStopAsync.
        /// </summary>
        private CancellationTokenSource mCoordinatorConnectionRetryCt;
        /// <summary>
        /// Token source of the running heartbeat loop; it is replaced on every StartHeartbeats
        /// call.
        /// </summary>
        private CancellationTokenSource mHeartbeatCt;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Denon()
        {
        }

        /// <summary>
        /// Serialization constructor
        /// </summary>
        public Denon(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Override of OnCreate
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // Defaults for a newly created node only. The port can be changed in settings, and
            // PlayerID is overwritten once UpdateGetPlayers reports a different pid.
            Port = 1255;
            PlayerID = 0;

            AccountSettings = new Common.AccountSettings();
        }

        #region Settings
        /// <summary>
        /// Denon speaker naming
        /// </summary>
        [NodeSetting(DisplayName = "Speaker name", Description = "Name of your Denon speaker.", Hidden = true)]
        public string PlayerName
        {
            get { return _playerName; }
            set
            {
                _playerName = value;
                OnPropertyChanged();
            }
        }
        string _playerName;

        /// <summary>
        /// Denon speakers IP Address
        /// </summary>
        [NodeSetting(DisplayName = "IP address", Description = "IP address of your Denon speaker.")]
        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                OnPropertyChanged(nameof(LocalAddress));
                OnPropertyChanged();
            }
        }
        string _ipAddress;

        /// <summary>
        /// Denon speakers port address
        /// </summary>
        [NodeSetting(DisplayName = "Port", Description = "Port number of your Denon speaker.")]
        public int Port
        {
            get { return _port; }
            set
            {
                _port = value;
                OnPropertyChanged();
            }
        }
        int _port;

        /// <summary>
        /// Denon speakers cached username (for subsequent logins)
        /// </summary>
        [NodeSetting(DisplayName = "Cached Username", Hidden = true)]
        public string CachedUsername
        {
            get { return _cachedUsername; }
            set
            {
                _cachedUsername = value;
                OnPropertyChanged();
            }
        }
        string _cachedUsername;

        /// <summary>
        /// Denon speakers cached password (for subsequent logins)
        /// </summary>
        [NodeSetting(DisplayName = "Cached Password", Hidden = true)]
        public string CachedPassword
        {
            get { return _cachedPassword; }
            set
            {
                _cachedPassword = value;
                OnPropertyChanged();
            }
        }
        string _cachedPassword;

        /// <summary>
        /// Denon speakers player ID number
        /// </summary>
        [NodeSetting(DisplayName = "Speaker ID", Description = "ID number of your Denon speaker.", ReadOnly = true)]
        public int PlayerID
        {
            get { return _playerID; }
            set
            {
                _playerID = value;
                OnPropertyChanged();
            }
        }
        int _playerID;

        /// <summary>
        /// Denon speaker user (username)
        /// </summary>
        [NodeSetting(DisplayName = "User", Description = "Current signed in user.", ReadOnly = true)]
        public string User
        {
            get { return _user; }
            set
            {
                _user = value;
                OnPropertyChanged();
            }
        }
        string _user;

        [NodeSetting(DisplayName = "Model Version", Category = "Info", ReadOnly = true)]
        public string ModelVersion
        {
            get { return _modelVersion; }
            set
            {
                _modelVersion = value;
                OnPropertyChanged();
            }
        }
        string _modelVersion;

        [NodeSetting(Hidden = true, Description = "Data for resuming")]
        public string AvTransportDataPreviousMetaData
        {
            get { return _avTransportDataPreviousMetaData; }
            set
            {
                _avTransportDataPreviousMetaData = value;
                OnPropertyChanged();
            }
        }
        string _avTransportDataPreviousMetaData;

        [NodeSetting(Hidden = true, Description = "Data for resuming")]
        public string AvTransportDataPreviousURI
        {
            get { return _avTransportDataPreviousURI; }
            set
            {
                _avTransportDataPreviousURI = value;
                OnPropertyChanged();
            }
        }
        string _avTransportDataPreviousURI;

        [NodeSetting(Hidden = true, Description = "Data for resuming")]
        public string StatusPrevious
        {
            get { return _statusPrevious; }
            set
            {
                _statusPrevious = value;
                OnPropertyChanged();
            }
        }
        string _statusPrevious;

        #endregion
        #region Properties
        /// <summary>
        /// Get/set model name of Denon
        /// </summary>
        [NodeValue(DisplayName = "Model Name", ReadOnly = true)]
        public string ModelName
        {
            get { return _modelName; }
            set
            {
                _modelName = value;
                OnPropertyChanged();
            }
        }
        string _modelName;

        /// <summary>
        /// User configurable "Room name" of Denon
        /// </summary>
        [NodeValue(DisplayName = "Room Name", ReadOnly = true)]
        public string RoomName
        {
            get { return _roomName; }
            set
            {
                _roomName = value;
                OnPropertyChanged();
            }
        }
        string _roomName;

        /// <summary>
        /// Get/set speaker volume 0-100
        /// </summary>
        [NodeValue(DisplayName = "Volume", Description = "Set volume of the master channel.", Template = "Volume [%]")]
        public int Volume
        {
            get { return _volume; }
            set
            {
                // Without setter actions, the value is stored unclamped and nothing is sent. With
                // them, the value is sent only while Connected and is clamped to 0–100 first: 150
                // stores and sends "100", and -5 stores and sends "0". When not connected, the
                // write is dropped and the old value remains.
                if (!PropertiesSetterActionEnabled)
                {
                    _volume = value;
                    OnPropertyChanged();
                }
                else
                {

                    if (Connected)
                    {
                        if (value > 100)
                        {
                            _volume = 100;
                            OnPropertyChanged();

                        }
                        else if (value < 0)
                        {
                            _volume = 0;
                            OnPropertyChanged();

                        }
                        else
                        {
                            _volume = value;
                            OnPropertyChanged();

                        }

                        // The clamped field is sent as a decimal string, not the raw argument.
                        _driver.SetVolume(_volume.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Get/set mute state
        /// </summary>
        [NodeValue(DisplayName = "Mute", Description = "Mute the master channel.", Template = "Mute")]
        public bool Mute
        {
            get { return _mute; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    _mute = value;
                    OnPropertyChanged();
                }
                else
                {
                    // A mute write made while disconnected is discarded, so the stored state keeps
                    // matching the speaker.
                    if (Connected)
                    {
                        _mute = value;
                        OnPropertyChanged();
                        _driver.SetMute(_mute);
                    }
                }
            }
        }


        /// <summary>
        /// Get track duration in seconds
        /// </summary>
        [NodeValue(DisplayName = "Track Duration", Description = "The duration of the current track in seconds.", ReadOnly = true, Hidden = true)]
        public int TrackDuration
        {
            get
            {
                return _trackDuration;
            }
            set
            {
                _trackDuration = value;
                OnPropertyChanged();
                // Unlike Status, Title and Thumbnail, this setter raises DenonPropertyChanged
                // whether or not setter actions are enabled.
                OnDenonPropertyChanged(nameof(TrackDuration), value);
            }
        }


        /// <summary>
        /// Get current position in seconds
        /// </summary>
        [NodeValue(DisplayName = "Current Track Duration", Description = "The duration of the current track in seconds.", ReadOnly = true, Hidden = true)]
        public int CurrentPosition
        {
            get
            {
                return _currentPosition;
            }
            set
            {
                _currentPosition = value;
                OnPropertyChanged();
                OnDenonPropertyChanged(nameof(CurrentPosition), value);
            }
        }

        /// <summary>
        /// Status of Denon
        /// </summary>
        [NodeValue(DisplayName = "Status", Description = "Current status of the Denon", ReadOnly = true, Hidden = true)]
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                OnPropertyChanged();
                // The host is notified either way, but followers only get the change when setter
                // actions are enabled.
                if (!PropertiesSetterActionEnabled)
                    return;
                OnDenonPropertyChanged(nameof(Status), value);
            }
        }

        /// <summary>
        /// Status of Denon
        /// </summary>
        [NodeValue(DisplayName = "Playing Status", Description = "Current status of the Denon", ReadOnly = true)]
        public string PlayingStatus
        {
            get
            {
                return _playingStatus;
            }
            set
            {
                _playingStatus = value;
                OnPropertyChanged();
                if (!PropertiesSetterActionEnabled)
                    return;
                OnDenonPropertyChanged(nameof(PlayingStatus), _playingStatus);
            }
        }

        /// <summary>
        /// Title of now playing broadcast
        /// </summary>
        [NodeValue(DisplayName = "Title", Description = "Describes what is currently playing.", ReadOnly = true)]
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged();
                if (!PropertiesSetterActionEnabled)
                    return;
                OnDenonPropertyChanged(nameof(Title), value);
            }
        }

        /// <summary>
        /// Get the thumbnail of now playing broadcast
        /// </summary>
        [NodeValue(DisplayName = "Thumbnail", Description = "The picture of a song or streaming resource (e.g. radio).", ReadOnly = true, Hidden = true)]
        public string Thumbnail
        {
            get { return _thumbnail; }
            set
            {
                _thumbnail = value;
                OnPropertyChanged();
                if (!PropertiesSetterActionEnabled)
                    return;
                OnDenonPropertyChanged(nameof(Thumbnail), value);
            }
        }

        [NodeValue(DisplayName = "Playlists", Description = "Playlists", ReadOnly = true, Hidden = true)]
        public List<Playlist> Playlists
        {
            get { return mPlaylists; }
            set
            {
                // Both branches store the list; only the enabled branch also tells
                // DenonPropertyChanged subscribers.
                if (!PropertiesSetterActionEnabled)
                {

                    mPlaylists = value;
                }
                else
                {

                    mPlaylists = value;
                    OnDenonPropertyChanged(nameof(Playlists), mPlaylists);
                }
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Favourites", Description = "Favourites", ReadOnly = true, Hidden = true)]
        public List<Favourite> Favourites
        {
            get { return mFavourites; }
            set
            {
                mFavourites = value;

                if (PropertiesSetterActionEnabled)
                    OnDenonPropertyChanged(nameof(Favourites), mFavourites);
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Favourites", Description = "Favourites")]
        public BOSEnum FavouritesEnum
        {
            get { return mFavouritesEnum; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mFavouritesEnum = value;
                    OnPropertyChanged();
                }
                else
                {
                    // Only the incoming Mode is copied into the held enum; the held enum's
                    // GetName() then names the chosen favourite.
                    mFavouritesEnum.Mode = value.Mode;
                    // FindIndex returns -1 when nothing matches, and the ?? covers a null list the
                    // same way.
                    int index = mFavourites?.FindIndex(x => x.Title == mFavouritesEnum.GetName()) ?? -1;
                    // Presets are sent as one-based numbers. The third title (index 2) is sent as
                    // "3". A missing title or a null list becomes -1, which is sent as "0".
                    PlayFavourite((index + 1).ToString());
                }
            }
        }

        [NodeValue(DisplayName = "Playlists", Description = "Playlists")]
        public BOSEnum PlaylistsEnum
        {
            get { return mPlaylistsEnum; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mPlaylistsEnum = value;
                    OnPropertyChanged();
                }
                else
                {
                    mPlaylistsEnum.Mode = value.Mode;
                    // Unlike favourites, an unknown playlist name returns without sending
                    // anything, and a match is played by its CID.
                    var index = mPlaylists?.FirstOrDefault(x => x.Name == mPlaylistsEnum.GetName());
                    if (index == null)
                        return;
                    PlayPlaylist(index.CID);
                }
            }
        }

        [NodeValue(DisplayName = "Inputs", Description = "Inputs")]
        public BOSEnum InputsEnum
        {
            get { return mInputsEnum; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mInputsEnum = value;
                    OnPropertyChanged();
                }
                else
                {
                    mInputsEnum.Mode = value.Mode;
                    // An unknown input name is ignored, and a match is selected by its MID.
                    var index = mInputs?.FirstOrDefault(x => x.Name == mInputsEnum.GetName());
                    if (index == null)
                        return;
                    SelectInput(index.MID);
                }
            }
        }

        [NodeValue(DisplayName = "Inputs", Description = "Inputs", ReadOnly = true, Hidden = true)]
        public List<Input> Inputs
        {
            get { return mInputs; }
            set
            {
                mInputs = value;

                if (PropertiesSetterActionEnabled)
                    OnDenonPropertyChanged(nameof(Inputs), mInputs);
                OnPropertyChanged();
            }
        }

        [NodeValue(Hidden = true)]
        public string MusicServicesSubUrl
        {
            get { return _musicServicesSubUrl; }
            set
            {
                _musicServicesSubUrl = value;
                OnPropertyChanged();
            }
        }
        string _musicServicesSubUrl;

        [NodeValue(Hidden = true)]
        public string RenderingControlSubUrl
        {
            get { return _renderingControlSubUrl; }
            set
            {
                _renderingControlSubUrl = value;
                OnPropertyChanged();
            }
        }
        string _renderingControlSubUrl;

        [NodeValue(Hidden = true)]
        public string AvTransportSubUrl
        {
            get { return _avTransportSubUrl; }
            set
            {
                _avTransportSubUrl = value;
                OnPropertyChanged();
            }
        }
        string _avTransportSubUrl;

        [NodeValue(Hidden = false, ReadOnly = true)]
        public bool StreamingFromOtherDenon
        {
            get { return _streamingFromOtherDenon; }
            set
            {
                _streamingFromOtherDenon = value;
                OnPropertyChanged();
            }
        }
        bool _streamingFromOtherDenon;

        [NodeValue(Hidden = true)]
        public string NowPlayingType
        {
            get { return _nowPlayingType; }
            private set
            {
                _nowPlayingType = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(Hidden = true, Description = "Queue Id of now playing media")]
        public string Qid
        {
            get { return _qid; }
            private set
            {
                _qid = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(ReadOnly = true, Template = "07d82f89-a93f-4ed2-8d79-01b53cd95446")]
        public string StationName
        {
            get { return _stationName; }
            private set
            {
                _stationName = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(Hidden = true)]
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                OnPropertyChanged();
            }
        }
        string _errorMessage;

        [NodeValue(Hidden = true)]
        public int QueueCurrentPosition
        {
            get { return _queueCurrentPosition; }
            set
            {
                _queueCurrentPosition = value;
                OnPropertyChanged();
            }
        }
        int _queueCurrentPosition = 0;

        [NodeValue(Hidden = true)]
        public int QueueNumberOfTracks
        {
            get { return _queueNumberOfTracks; }
            set
            {
                _queueNumberOfTracks = value;
                OnPropertyChanged();
            }
        }
        int _queueNumberOfTracks = 0;
        #endregion
        #region Functions

        /// <summary>
        /// Play/Resume functoin for the speaker
        /// </summary>
        [NodeFunction(DisplayName = "Play", Description = "Denon play command.")]
        public void Play()
        {
            if (Connected)
            {
                _driver.Play();
            }
        }

        /// <summary>
        /// Pause function for the speaker
        /// </summary>
        [NodeFunction(DisplayName = "Pause", Description = "Denon pause command.")]
        public void Pause()
        {
            if (!Connected)
                return;
            _driver.Pause();
        }

        /// <summary>
        /// Stop function for the speaker
        /// </summary>
        [NodeFunction(DisplayName = "Stop", Description = "Denon stop command.")]
        public void Stop()
        {
            if (!Connected)
                return;
            _driver.StopPlayback();
        }

        /// <summary>
        /// Next song function for the speaker
        /// </summary>
        [NodeFunction(DisplayName = "Next", Description = "Denon next command.")]
        public void Next()
        {
            if (!Connected)
                return;
            // Next and Previous are ignored while the known track duration is zero or negative.
            if (CurrentPositionInfo.TrackDuration.TotalSeconds <= 0)
                return;
            _driver.Next();
            UpdateStatusStringSentCommand("Next");
        }

        /// <summary>
        /// Previous song function for the speaker
        /// </summary>
        [NodeFunction(DisplayName = "Previous", Description = "Sonos previous command.")]
        public void Previous()
        {
            if (!Connected)
                return;
            if (CurrentPositionInfo.TrackDuration.TotalSeconds <= 0)
                return;
            _driver.Previous();
        }

        /// <summary>
        /// Play Playlist function for Denon speakers
        /// </summary>
        /// <param name="playlistNumber">The playlist number to start playing</param>
        [NodeFunction(DisplayName = "Play Playlist")]
        public void PlayPlaylist(string playlistNumber)
        {
            if (!Connected)
                return;

            // The browse request goes out before the lookup, so it is sent even when
            // playlistNumber matches no CID in mPlaylists.
            _driver.BrowseSourceContainer(DenonTCPDriver.PlaylistsSid, playlistNumber);

            var result = mPlaylists.FirstOrDefault(x => x.CID == playlistNumber);
            if (result == null)
                return;
            // The queue is cleared before the playlist container is added, so the queue holds only
            // the chosen playlist afterwards.
            _driver.ClearQueue();
            _driver.AddContainerToQueue(DenonTCPDriver.PlaylistsSid, result.CID, "1");
        }

        /// <summary>
        /// Play Favourite function for Denon speakers
        /// </summary>
        /// <param name="favouriteNumber">The favourite number to start playing</param>
        [NodeFunction(DisplayName = "Play Favourite")]
        public void PlayFavourite(string favouriteNumber)
        {
            if (!Connected)
                return;
            _driver.PlayFavouritePreset(favouriteNumber);
        }

        [NodeFunction(Hidden = true)]
        public void GetQueue()
        {
            _driver.GetQueue();
        }

        /// <summary>
        /// Get Playlist function for Denon speakers
        /// </summary>
        [NodeFunction(DisplayName = "Get Playlists", Hidden = false, Description = "Get Playlists list.")]
        public void GetPlaylists()
        {
            _driver.GetPlaylists();
        }

        /// <summary>
        /// Get Favourites function for Denon speakers
        /// </summary>
        [NodeFunction(DisplayName = "Get Favourites", Hidden = false, Description = "Get favourites list.")]
        public void GetFavourites()
        {
            _driver.GetFavourites();
        }

        /// <summary>
        /// Get input sources function for Denon speakers
        /// </summary>
        [NodeFunction(DisplayName = "Get Input sources", Hidden = false, Description = "Get input sources list.")]
        public void GetInputSources()
        {
            _driver.GetInputSources(PlayerID.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Browse source using SID
        /// </summary>
        /// <param name="sid"></param>
        [NodeFunction(Hidden = true)]
        public void BrowseSource(string sid)
        {
            _driver.BrowseSource(sid);
        }

        /// <summary>
        /// Save Queue as Heos Playlist function for Denon speakers
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void SaveQueueAsHeosPlaylist(string playlistName)
        {
            _driver.SaveQueueAsHeosPlaylist(playlistName);
        }

        /// <summary>
        /// Clear Queue function for Denon speakers
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void ClearQueue()
        {
            _driver.ClearQueue();
        }


        //
        // Summary:
        //     Get image of current track playing
        //
        //
        [NodeFunction(Hidden = true)]
        public string GetImage()
        {
            if (!Connected || string.IsNullOrEmpty(Thumbnail))
                return string.Empty;

            // Blocks the calling thread until the asynchronous image request completes. It returns
            // an empty string when disconnected or when there is no thumbnail URL.
            return _driver.GetImageAsync(Thumbnail).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Signs into a speaker using a Denon account
        /// </summary>
        /// <param name="username">The username</param>
        /// <param name="password">The password</param>
        [NodeFunction(DisplayName = "Sign in", Hidden = false, Description = "Sign into Denon speaker.")]
        public void SignIn(string username, string password)
        {
            // The credentials are stored in the hidden settings before the driver call. SignOut
            // overwrites them with empty strings.
            CachedUsername = username;
            CachedPassword = password;
            _driver.SignIn(username, password);
        }

        /// <summary>
        /// Signs out of a speaker
        /// </summary>
        [NodeFunction(DisplayName = "Sign out", Hidden = false, Description = "Sign out of Denon speaker.")]
        public void SignOut()
        {
            CachedUsername = string.Empty;
            CachedPassword = string.Empty;
            _driver.SignOut();
        }

        /// <summary>
        /// Gets all the groups
        /// </summary>
        [NodeFunction(Hidden = false)]
        public void GetGroups()
        {
            if (!Connected)
                return;
            _driver.GetGroups();
        }

        [NodeFunction(Hidden = true)]
        public List<Favourite> GetCurrentFavourites()
        {
            return Favourites;
        }

        [NodeFunction(Hidden = true)]
        public List<Playlist> GetCurrentPlaylists()
        {
            return Playlists;
        }

        [NodeFunction(DisplayName = "Select Input", Description = "Select input source for speaker.")]
        public void SelectInput(string inputName)
        {
            if (!Connected)
                return;

            _driver.PlayInputSource(inputName);

        }

        /// <summary>
        /// Leaves the group path (if available) for the Denon
        /// </summary>
        [NodeFunction(DisplayName = "Leave Group", Description = "Ungroups the speaker from group.")]
        public void LeaveGroup()
        {
            if (!Connected)
                return;
            _driver.LeaveGroup(PlayerID.ToString(CultureInfo.InvariantCulture));

        }
        #endregion

        #region Overrides
        /// <summary>
        /// Override of OnInit
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // Every initialisation starts with fresh transport data rather than data from an
            // earlier run.
            AvTransportData = new AvTransportData();
            // The account settings are not saved with the node: a loaded node gets them here.
            AccountSettings ??= new Common.AccountSettings();
            // A one-second interval, matching the one-second step OnTrackPositionTimerChange adds
            // per tick. It is started by UpdateCurrentPosition, not here.
            _trackPositionTimer = new Timer(1000);
            _trackPositionTimer.Elapsed += OnTrackPositionTimerChange;
            // The driver is given this node and the parent master, so the DenonMaster parent must
            // be resolvable by the time OnInit runs.
            DenonTCPDriver = new DenonTCPDriver(this, DenonMaster);
            mCoordinatorConnectionRetryCounter = 0;
            // A new source is needed on each init because OnStopAsync disposes the previous one.
            mCoordinatorConnectionRetryCt = new CancellationTokenSource();
        }

        /// <summary>
        /// Override of OnStart
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // A disabled node, or one whose IPAddress is not a valid IP literal, starts without
            // heartbeats.
            if (!Enabled)
                return;


            if (!System.Net.IPAddress.TryParse(IPAddress, out System.Net.IPAddress address))
                return;

            // TrackDuration goes through its setter, while the position is zeroed in the field and
            // pushed with ForcePropertyChange, matching how position updates are published
            // elsewhere.
            TrackDuration = 0;
            _currentPosition = 0;
            Host.ForcePropertyChange(nameof(CurrentPosition));



            // The heartbeat loop runs until OnStopAsync cancels it.
            StartHeartbeats();
        }

        /// <summary>
        /// Override of OnStop
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Unsubscribe from Track_Position_Timer
            if (_trackPositionTimer != null)
            {
                // The handler is detached first so that a tick arriving during shutdown does not
                // touch a timer that is being disposed.
                _trackPositionTimer.Elapsed -= OnTrackPositionTimerChange;
                _trackPositionTimer.Stop();
                _trackPositionTimer.Close();
                _trackPositionTimer.Dispose();
                _trackPositionTimer = null;
            }

            // Cancelling ends the heartbeat loop at its next delay; the reference is cleared so a
            // later StartHeartbeats begins clean.
            mHeartbeatCt?.Cancel();
            mHeartbeatCt = null;

            // Any pending retry delay completes as cancelled. Its continuation still runs
            // HandleCoordinatorConnection, which returns at its cancellation check.
            mCoordinatorConnectionRetryCt.Cancel();
            mCoordinatorConnectionRetryCt.Dispose();
        }

        /// <summary>
        /// Override of OnConvert
        /// </summary>
        public override void OnConvert()
        {
            base.OnConvert();

            // A speaker node found outside DenonSpeakers is moved under a "Denon Master" sibling,
            // which is created if missing, at its Speakers path.
            if (Host.Parent.NodeObject is not DenonSpeakers)
            {
                var denonMasterNode = Host.Parent.GetNode("Denon Master", true) ?? Host.Parent.AddSubnode("Denon Master", new DenonMaster());
                Host.Move($"{denonMasterNode.Path}\\Speakers");
                return;
            }
        }
        #endregion

        #region Speaker Group Functions

        public void ImageChanged(string uri)
        {
            Thumbnail = uri;
        }

        public void StopTrackPositionTimer()
        {
            _trackPositionTimer?.Stop();
        }

        public void UnsubscribeFromCoordinator()
        {
            if (mDenonCoordinator != null)
            {
                // The handler is detached before the reference is cleared so that the old
                // coordinator stops feeding this speaker.
                mDenonCoordinator.DenonPropertyChanged -= CoordinatorPropertyChanged;
                mDenonCoordinator = null;
            }
        }

        /// <summary>
        /// The first heartbeat is sent immediately, then one every intervalSeconds (10 by default).
        /// Calling it again cancels the previous loop before starting a new one.
        /// </summary>
        private void StartHeartbeats(int intervalSeconds = 10)
        {
            mHeartbeatCt?.Cancel();
            mHeartbeatCt = new CancellationTokenSource();
            var token = mHeartbeatCt.Token;
            // The task is not awaited. The loop ends only through the token, and the
            // OperationCanceledException from the delay is the normal way out.
            _ = Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    DenonTCPDriver.HeartBeat();
                    try
                    {
                        await Task.Delay(TimeSpan.FromSeconds(intervalSeconds), token);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                }
            });
        }

        private void OnTrackPositionTimerChange(object source, ElapsedEventArgs e)
        {
            // The position advances only while it is below the duration, or when the duration is
            // zero, and only while PlayingStatus is "play". For example, with a duration of 180 s,
            // 179 becomes 180. On the next tick 180 is no longer below 180, so counting stops.
            if (CurrentPositionInfo.TrackCurrentTime < CurrentPositionInfo.TrackDuration || (int)CurrentPositionInfo.TrackDuration.TotalSeconds == 0)
            {
                if (this.PlayingStatus == "play")
                {
                    CurrentPositionInfo.TrackCurrentTime = CurrentPositionInfo.TrackCurrentTime.Add(TimeSpan.FromSeconds(1));
                    CurrentPosition = (int)CurrentPositionInfo.TrackCurrentTime.TotalSeconds;
                    return;
                }
            }
            // Reached when playback is over or not playing. The timer stops unless the status is
            // "pause" or "stop", so in those two states it keeps ticking but does nothing.
            if (Status != null && PlayingStatus != "pause" && PlayingStatus != "stop")
                _trackPositionTimer.Stop();
        }

        public void OnCurrentUser(string username)
        {
            User = username;
            // Relies on _accountSettings being set, which OnCreate and OnInit both ensure.
            _accountSettings.OnSignedInOut(username);
        }

        public void UpdateCurrentPosition(PositionInfo positionInfo)
        {
            CurrentPositionInfo = positionInfo;
            // The timer is stopped while the position info is replaced so that a tick cannot add a
            // second to stale values. It restarts afterwards, counting from the reported time.
            _trackPositionTimer?.Stop();
            TrackDuration = (int)CurrentPositionInfo.TrackDuration.TotalSeconds;
            _currentPosition = (int)CurrentPositionInfo.TrackCurrentTime.TotalSeconds;
            Host.ForcePropertyChange(nameof(CurrentPosition));
            // These events are raised explicitly because the position bypassed its setter.
            // TrackDuration was already announced by its setter, so subscribers see it twice.
            OnDenonPropertyChanged(nameof(TrackDuration), (int)CurrentPositionInfo.TrackDuration.TotalSeconds);
            OnDenonPropertyChanged(nameof(CurrentPosition), (int)CurrentPositionInfo.TrackCurrentTime.TotalSeconds);
            _trackPositionTimer?.Start();
        }

        public void UpdateMusicSources(List<Playlist> musicSources)
        {
            ValueChanged("MusicSources", musicSources);
        }

        public void UpdateFavourites(List<Favourite> elements)
        {
            // The list is assigned before the enum is rebuilt. FavouritesEnum selections look
            // titles up in mFavourites, so both must come from the same elements.
            Favourites = elements;
            mFavouritesEnum.CreateFromList(elements.Select(x => x.Title).ToList());
            // The rebuilt enum is announced regardless of PropertiesSetterActionEnabled.
            OnDenonPropertyChanged(nameof(FavouritesEnum), FavouritesEnum);
        }

        public void UpdatePlaylists(List<Playlist> elements)
        {
            Playlists = elements;
            mPlaylistsEnum.CreateFromList(elements.Select(x => x.Name).ToList());
            OnDenonPropertyChanged(nameof(PlaylistsEnum), PlaylistsEnum);
        }

        public void UpdateInputs(List<Input> elements)
        {
            Inputs = elements;
            mInputsEnum.CreateFromList(elements.Select(x => x.Name).ToList());
            OnDenonPropertyChanged(nameof(InputsEnum), InputsEnum);
        }

        /// <summary>
        /// Get the current volume level
        /// </summary>
        /// <param name="value">volume level</param>
        public void UpdateVolume(int value)
        {
            // Stored as reported, without the 0–100 clamp of the setter, and never sent back to
            // the speaker.
            _volume = value;
            Host.ForcePropertyChange(nameof(Volume));
            OnDenonPropertyChanged(nameof(Volume), value);
        }

        /// <summary>
        /// Updates the muted status
        /// </summary>
        /// <param name="value">True = Muted on, False = Muted off</param>
        public void UpdateMuteStatus(bool value)
        {
            _mute = value;
            Host.ForcePropertyChange(nameof(Mute));
            OnDenonPropertyChanged(nameof(Mute), value);
        }

        public void UpdateGetPlayers(Payload payload)
        {
            // Each field is written only when it differs, which avoids needless change
            // notifications.
            if (payload.pid != PlayerID)
                PlayerID = payload.pid;
            if (payload.name != PlayerName)
            {
                PlayerName = payload.name;
                // The node is renamed here only while its name still starts with "Player".
                if (Host.Name.StartsWith("Player"))
                    Host.Rename(payload.name);
            }
            if (payload.version != ModelVersion)
                ModelVersion = payload.version;
            if (payload.model != ModelName)
                ModelName = payload.model;
            // The host node is renamed to the reported name on every call, whether or not the name
            // changed.
            Host.Rename(payload.name);
        }

        public void UpdatePlayingStatus(string s)
        {
            PlayingStatus = s;
        }

        public void UpdateNowPlaying(Payload payload)
        {
            Title = payload.song;
            NowPlayingType = payload.type;
            // Qid is updated only for "song" and StationName only for "station"; for other types
            // both keep their previous values. An empty value is stored as "-1".
            if (NowPlayingType == "song")
                Qid = !string.IsNullOrEmpty(payload.qid) ? payload.qid : "-1";
            if (NowPlayingType == "station")
                StationName = !string.IsNullOrEmpty(payload.station) ? payload.station : "-1";
            // A missing image URL clears the thumbnail to an empty string, so GetImage returns
            // empty.
            Thumbnail = payload.image_url != null ? payload.image_url.AbsoluteUri : "";
        }

        public void UpdateQueue(List<QueueSong> queue)
        {
            QueueSongList = queue;
        }

        public void UpdateStatusStringSentCommand(string sendingCommand)
        {
            // For example, "Next" becomes the status text "Sending Command: Next".
            UpdateStatusString("Sending Command: " + sendingCommand);
        }

        public void UpdateStatusStringReceivedCommand(string receivedCommand)
        {
            UpdateStatusString("Received Command: " + receivedCommand);
        }

        public void UpdateStatusString(string statusString)
        {
            Status = statusString;
        }

        public void OnQueueChanged()
        {
            // Re-requests the whole queue instead of editing QueueSongList in place.
            GetQueue();
        }

        public void OnErrorMessage(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public void OnPlaylistNameChanged()
        {
            // Re-requests the full playlist list after a rename.
            GetPlaylists();
        }

        /// <summary>
        /// Create Denon Group from the master Denon
        /// </summary>
        /// <param name="pids">The list of speakers to be grouped together</param>
        public void CreateDenonGroup(List<string> pids)
        {
            DenonTCPDriver.CreateGroup(pids);
        }

        public void OnGetGroups(string groupName)
        {
        }

        private void CreateConfigGroup(string groupName)
        {
            // Walks up from DenonSpeakers to DenonMaster and works on the master's direct
            // children.
            var children = Host.GetParentNode(typeof(DenonSpeakers)).GetParentNode(typeof(DenonMaster)).GetChildren().ToList();
            foreach (var child in children)
            {
                // A DenonGroup is added under each child named "Groups". The duplicate check looks
                // for groupName among the master's direct children.
                if (child.Name == "Groups" && !children.Any(s => s.Name == groupName))
                {
                    child.AddSubnode(groupName, new DenonGroup());
                }
            }
        }

        private void HandleCoordinatorConnection()
        {
            // Retry continuations run even after cancellation, so this check is what stops them
            // once the node is stopped.
            if (mCoordinatorConnectionRetryCt == null || mCoordinatorConnectionRetryCt.IsCancellationRequested)
            {
                return;
            }

            // When this speaker streams from another one, it finds that coordinator from the
            // transport URI and mirrors it. Otherwise it drops any coordinator it follows.
            if (StreamingFromOtherDenon)
            {
                // The coordinator's UUID is taken from AvTransportData.URI after the given prefix.
                var uuid = Helpers.StringExtract(AvTransportData.URI, "x-rincon:");
                if (!string.IsNullOrEmpty(uuid))
                {
                    // Nothing happens when the extracted UUID matches the coordinator already
                    // followed.
                    if (mDenonCoordinator == null || mDenonCoordinator.Uuid != uuid)
                    {
                        UnsubscribeFromCoordinator();
                        mDenonCoordinator = GetDenonByUuid(uuid);
                        if (mDenonCoordinator != null)
                        {
                            // The coordinator is made to drop its own coordinator, so a speaker
                            // that others follow does not itself follow another speaker.
                            mDenonCoordinator.UnsubscribeFromCoordinator();
                            mDenonCoordinator.DenonPropertyChanged += CoordinatorPropertyChanged;
                            // Current values are copied once, because the event only reports later
                            // changes.
                            Thumbnail = mDenonCoordinator.Thumbnail;
                            Title = mDenonCoordinator.Title;
                            mCoordinatorConnectionRetryCounter = 0;
                        }
                        else
                        {
                            // Trace: the counter starts at 0, and each failed lookup up to counter
                            // 20 increments it and schedules a retry, giving 21 retries 30 s
                            // apart. At 21 the method only logs, and it keeps logging on later
                            // calls until a successful lookup resets the counter.
                            if (mCoordinatorConnectionRetryCounter > 20)
                            {
                                WriteDebug(DebugLogSourceType.Devices, "Cannot get coordinator to which this speaker belongs to.");
                            }
                            else
                            {
                                mCoordinatorConnectionRetryCounter++;
                                // The continuation has no options, so it runs whether the delay
                                // completes or is cancelled; the check at the top of the method
                                // handles the cancelled case.
                                Task.Delay(30000, mCoordinatorConnectionRetryCt.Token)
                                    .ContinueWith((Task task) =>
                                    {
                                        HandleCoordinatorConnection();
                                    });
                            }
                        }
                    }
                }
                else
                {
                    WriteDebug(DebugLogSourceType.Api, "Could not get coordinator UUID from " + AvTransportData.URI);
                }
            }
            else
            {
                // No longer streaming from another speaker, so the follower link is released.
                if (mDenonCoordinator != null)
                    UnsubscribeFromCoordinator();
            }
        }

        private Denon GetDenonByUuid(string uuid)
        {
            // Searches the master's Speakers by Uuid; it returns null when none matches and throws
            // when several do.
            return ((DenonMaster)Host.GetParentObject(typeof(DenonMaster))).Speakers.SingleOrDefault(x => x.Uuid == uuid);
        }

        private void OnDenonPropertyChanged(string propertyName, object propertyValue)
        {
            var eventArgs = new DenonPropertyChangedEventArgs()
            {
                PropertyName = propertyName,
                PropertyValue = propertyValue
            };
            // Handlers run synchronously on the caller's thread, including the timer thread when
            // called from OnTrackPositionTimerChange.
            DenonPropertyChanged?.Invoke(this, eventArgs);
        }

        private void CoordinatorPropertyChanged(object sender, DenonPropertyChangedEventArgs e)
        {
            // The follower checks its own state on each event and detaches once it no longer
            // streams from another speaker.
            if (!StreamingFromOtherDenon)
            {
                UnsubscribeFromCoordinator();
                return;
            }
            switch (e.PropertyName)
            {
                case nameof(TrackDuration):
                    // The casts assume the payload types that OnDenonPropertyChanged sends for
                    // these names: int for durations and positions, string for text.
                    TrackDuration = (int)e.PropertyValue;
                    break;
                case nameof(CurrentPosition):
                    // The position is mirrored through the field and ForcePropertyChange, so it is
                    // not passed on to this speaker's own followers.
                    _currentPosition = (int)e.PropertyValue;
                    Host.ForcePropertyChange(nameof(CurrentPosition));
                    break;
                case nameof(Title):
                    Title = (string)e.PropertyValue;
                    break;
                case nameof(Thumbnail):
                    Thumbnail = (string)e.PropertyValue;
                    break;
                case nameof(Status):
                    Status = (string)e.PropertyValue;
                    break;
                // Other notifications, such as Volume, Mute or the list properties, are not
                // mirrored.
                default:
                    break;
            }
        }
        #endregion
    }
}
