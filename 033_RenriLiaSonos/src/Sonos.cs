/*
 * Represents one networked speaker as a host node. Settings and read-only values mirror the
 * device's state, node functions send playback commands through an HTTP driver, and the Update
 * methods let incoming reports write state without sending it back to the device. Setters for
 * volume, mute, bass, treble, loudness and position act on the device only when
 * PropertiesSetterActionEnabled is true and the node is connected; otherwise they only store and
 * announce the value. A one-second timer advances the track position locally between reports. When
 * the transport URI shows the speaker is playing another speaker's stream, it finds that
 * coordinator under the parent master node, mirrors its title, thumbnail, status, duration and
 * position through SonosPropertyChanged, and retries the lookup while it fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Drivers.Common;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using RenriLia.Sonos.Common;
using RenriLia.Sonos.Driver;
using Timer = System.Timers.Timer;
using BOSCommon.Log.Data;

namespace RenriLia.Sonos
{
    /// <summary>
    /// The Parents entry ties this node type to the speaker-list node, and OnConvert moves an
    /// instance found under any other parent to that list.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Speaker", Icon = "Speaker.svg", Info = "Sonos is the first name in wireless HiFi home audio, offering high-end streaming music speakers, whole-home audio setups, and more.", Controls = "RenriLia.Sonos.Controls.NowPlaying, RenriLia.Sonos", Parents = "RenriLia.Sonos.SonosSpeakers, RenriLia.Sonos")]
    // ReSharper disable once CheckNamespace
    public class Sonos : NodeBaseDevice
    {
        /// <summary>
        /// Backing field for SonosDriver. OnInit creates it, and every command, setter and list
        /// loader uses it, so they all need OnInit to have run.
        /// </summary>
        private SonosHttpDriver _Driver;
        /// <summary>
        /// Exposes the HTTP driver to the base class as the general IDriver type.
        /// </summary>
        public override IDriver Driver
        {
            get => SonosDriver;
        }

        public SonosHttpDriver SonosDriver
        {
            get => _Driver;
            // Raises changes for both Driver and SonosDriver, since both getters return this same
            // field.
            private set
            {
                _Driver = value;
                OnPropertyChanged("Driver");
                OnPropertyChanged(nameof(SonosDriver));
            }
        }

        /// <summary>
        /// Set to true just before a play command. UpdateAvTransportUri reads it, calls Play again
        /// if the new URI arrives while Status is not PLAYING, and then clears it.
        /// </summary>
        private bool EnforcePlay
        {
            get => mEnforcePlay;
            set
            {
                mEnforcePlay = value;
                OnPropertyChanged(nameof(EnforcePlay));
            }
        }

        /// <summary>
        /// Holds the last position report. UpdateCurrentPosition replaces it, the timer adds one
        /// second per tick to TrackCurrentTime, and Next and Previous read its TrackDuration.
        /// </summary>
        public PositionInfo CurrentPositionInfo;
        public AvTransportData AvTransportData;
        public List<SubscriptionSid> Subscriptions;
        /// <summary>
        /// Filled by GetFavourites and GetPlaylists. The enum setters and the play methods match
        /// entries against these lists by Title.
        /// </summary>
        public List<Favourite> Favourites;
        public List<Playlist> Playlists;
        public string Uuid;
        /// <summary>
        /// Read by Next and Previous to detect the last and the first queue entry.
        /// </summary>
        public int QueueCurrentPosition;
        public int QueueNumberOfTracks;

        private int mVolume;
        private int mBass;
        private int mTreble;
        private int mCurrentPosition;
        private int mTrackDuration;
        private bool mMute;
        private bool mLoudness;
        private string mTitle;
        private string mStatus;
        private string mThumbnail;
        private bool mEnforcePlay;

        // Sonos speaker that is coordinator for currently playing stream, i.e. "this"
        // may be a member of a zone/group.
        private Sonos mSonosCoordinator;
        /// <summary>
        /// Counts failed coordinator lookups in a row. It is reset to 0 on a successful lookup, and
        /// retries stop once it passes 20.
        /// </summary>
        private int mCoordinatorConnectionRetryCounter;
        /// <summary>
        /// OnStopAsync cancels this source. HandleCoordinatorConnection treats a null or cancelled
        /// source as a stopped node, and its token cuts short any pending retry delay.
        /// </summary>
        private CancellationTokenSource mCoordinatorConnectionRetryCt;

        // If this speaker is part of a zone/group, then not the coordinator (x-rincon:RINCON_UUID) is streaming,
        // but the coordinator returns the properties (TrackDuration, TrackPosition, Title etc, which is used in the parent Class.
        // This is a bit different from that block for Speakers on its own
        private bool mStreamingFromOtherSonos;
        // End of streaming from other Sonos

        private Timer mTrackPositionTimer;

        // Events
        public event EventHandler<SonosPropertyChangedEventArgs> SonosPropertyChanged;

        public Sonos() { }

        public Sonos(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {

        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Default port assigned when a new node is created; the Port setting can change it
            // later.
            Port = 1400;
        }

        [NodeSetting(DisplayName = "IP address", Description = "IP address of your Sonos speaker.")]
        public string IPAddress
        {
            get => _IPAddress;
            set
            {
                _IPAddress = value;
                // LocalAddress is derived from IPAddress, so its change is raised together with
                // this one.
                OnPropertyChanged(nameof(LocalAddress));
                OnPropertyChanged(nameof(IPAddress));
            }
        }
        private string _IPAddress;

        [NodeSetting(DisplayName = "Port", Description = "Port number of your Sonos speaker.")]
        public int Port
        {
            get => _Port;
            set
            {
                _Port = value;
                OnPropertyChanged(nameof(Port));
            }
        }
        private int _Port;

        /// <summary>
        /// These hidden settings are written by RememberNowPlaying and read by Resume to restore
        /// the earlier source, metadata and play state.
        /// </summary>
        [NodeSetting(Hidden = true, Description = "Data for resuming")]
        public string AvTransportDataPreviousMetaData
        {
            get => _AvTransportDataPreviousMetaData;
            set
            {
                _AvTransportDataPreviousMetaData = value;
                OnPropertyChanged(nameof(AvTransportDataPreviousMetaData));
            }
        }
        private string _AvTransportDataPreviousMetaData;

        [NodeSetting(Hidden = true, Description = "Data for resuming")]
        public string AvTransportDataPreviousURI
        {
            get => _AvTransportDataPreviousURI;
            set
            {
                _AvTransportDataPreviousURI = value;
                OnPropertyChanged(nameof(AvTransportDataPreviousURI));
            }
        }
        private string _AvTransportDataPreviousURI;

        [NodeSetting(Hidden = true, Description = "Data for resuming")]
        public string StatusPrevious
        {
            get => _StatusPrevious;
            set
            {
                _StatusPrevious = value;
                OnPropertyChanged(nameof(StatusPrevious));
            }
        }
        private string _StatusPrevious;

        /// <summary>
        /// The descriptive read-only values below only store and announce their value and never
        /// call the driver.
        /// </summary>
        [NodeValue(DisplayName = "Friendly Name", ReadOnly = true)]
        public string FriendlyName
        {
            get => _FriendlyName;
            set
            {
                _FriendlyName = value;
                OnPropertyChanged(nameof(FriendlyName));
            }
        }
        private string _FriendlyName;

        [NodeValue(DisplayName = "Manufacturer", ReadOnly = true)]
        public string Manufacturer
        {
            get => _Manufacturer;
            set
            {
                _Manufacturer = value;
                OnPropertyChanged(nameof(Manufacturer));
            }
        }
        private string _Manufacturer;

        [NodeValue(DisplayName = "Model Number", ReadOnly = true)]
        public string ModelNumber
        {
            get => _ModelNumber;
            set
            {
                _ModelNumber = value;
                OnPropertyChanged(nameof(ModelNumber));
            }
        }
        private string _ModelNumber;

        [NodeValue(DisplayName = "Model Name", ReadOnly = true)]
        public string ModelName
        {
            get => _ModelName;
            set
            {
                _ModelName = value;
                OnPropertyChanged(nameof(ModelName));
            }
        }
        private string _ModelName;

        [NodeValue(DisplayName = "Room Name", ReadOnly = true)]
        public string RoomName
        {
            get => _RoomName;
            set
            {
                _RoomName = value;
                OnPropertyChanged(nameof(RoomName));
            }
        }
        private string _RoomName;

        /// <summary>
        /// With PropertiesSetterActionEnabled false the value is only stored, as for reported
        /// state. With it true and Connected, the value is clamped to 0..100, broadcast to
        /// following speakers and sent to the device, so 150 is sent as 100 and -5 as 0. With it
        /// true but disconnected, the assignment is dropped and mVolume keeps its old value.
        /// </summary>
        [NodeValue(DisplayName = "Volume", Description = "Set volume of the master channel.", Template = "Volume [%]")]
        public int Volume
        {
            get => mVolume;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mVolume = value;
                    OnPropertyChanged(nameof(Volume));
                }
                else if (Connected)
                {
                    if (value > 100)
                    {
                        mVolume = 100;
                        OnPropertyChanged(nameof(Volume));
                    }
                    else if (value < 0)
                    {
                        mVolume = 0;
                        OnPropertyChanged(nameof(Volume));
                    }
                    else
                    {
                        mVolume = value;
                        OnPropertyChanged(nameof(Volume));
                    }

                    OnSonosPropertyChanged("Volume", mVolume);

                    // Blocks the setter until the driver call completes, so a driver exception
                    // propagates to whoever assigned the property.
                    SonosDriver.SetVolumeAsync(mVolume.ToString()).GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Same gating as Volume but without clamping: the bool is stored, broadcast and sent only
        /// when enabled and connected.
        /// </summary>
        [NodeValue(DisplayName = "Mute", Description = "Mute the master channel.", Template = "Mute")]
        public bool Mute
        {
            get => mMute;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mMute = value;
                    OnPropertyChanged(nameof(Mute));
                }
                else if (Connected)
                {
                    mMute = value;
                    OnPropertyChanged(nameof(Mute));

                    OnSonosPropertyChanged("Mute", mMute);

                    SonosDriver.SetMuteAsync(mMute).GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Same pattern as Volume but clamped to -10..10, so 12 is sent as 10 and -15 as -10.
        /// </summary>
        [NodeValue(DisplayName = "Bass", Description = "Set bass of the speaker.", Template = "Bass")]
        public int Bass
        {
            get => mBass;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mBass = value;
                    OnPropertyChanged(nameof(Bass));
                }
                else if (Connected)
                {
                    if (value > 10)
                    {
                        mBass = 10;
                        OnPropertyChanged(nameof(Bass));
                    }
                    else if (value < -10)
                    {
                        mBass = -10;
                        OnPropertyChanged(nameof(Bass));
                    }
                    else
                    {
                        mBass = value;
                        OnPropertyChanged(nameof(Bass));
                    }

                    OnSonosPropertyChanged("Bass", mBass);

                    SonosDriver.SetBassAsync(mBass.ToString()).GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Same gating and -10..10 clamping as Bass.
        /// </summary>
        [NodeValue(DisplayName = "Treble", Description = "Set Treble of the speaker.", Template = "Treble")]
        public int Treble
        {
            get => mTreble;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mTreble = value;
                    OnPropertyChanged(nameof(Treble));
                }
                else if (Connected)
                {
                    if (value > 10)
                    {
                        mTreble = 10;
                        OnPropertyChanged(nameof(Treble));
                    }
                    else if (value < -10)
                    {
                        mTreble = -10;
                        OnPropertyChanged(nameof(Treble));
                    }
                    else
                    {
                        mTreble = value;
                        OnPropertyChanged(nameof(Treble));
                    }

                    OnSonosPropertyChanged("Treble", mTreble);

                    SonosDriver.SetTrebleAsync(mTreble.ToString()).GetAwaiter().GetResult();
                }
            }
        }

        [NodeValue(DisplayName = "Loudness", Description = "Set loudness of the master channel.", Template = "Enabled")]
        public bool Loudness
        {
            get => mLoudness;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mLoudness = value;
                    OnPropertyChanged(nameof(Loudness));
                }
                else if (Connected)
                {
                    mLoudness = value;
                    OnPropertyChanged(nameof(Loudness));

                    OnSonosPropertyChanged("Loudness", mLoudness);

                    SonosDriver.SetLoudnessAsync(mLoudness).GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Always stores and broadcasts, whatever PropertiesSetterActionEnabled or the connection
        /// state is, because it only reflects reported state.
        /// </summary>
        [NodeValue(DisplayName = "Track Duration", Description = "The duration of the current track in seconds.", ReadOnly = true)]
        public int TrackDuration
        {
            get => mTrackDuration;
            set
            {
                mTrackDuration = value;
                OnPropertyChanged(nameof(TrackDuration));
                OnSonosPropertyChanged("TrackDuration", value);
            }
        }

        /// <summary>
        /// Status, Title and Thumbnail never call the driver. Both branches store and announce the
        /// value, and only the enabled branch also broadcasts it to following speakers.
        /// </summary>
        [NodeValue(DisplayName = "Status", Description = "Current status of the Sonos", ReadOnly = true)]
        public string Status
        {
            get => mStatus;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mStatus = value;
                    OnPropertyChanged(nameof(Status));
                }
                else
                {
                    mStatus = value;
                    OnPropertyChanged(nameof(Status));
                    OnSonosPropertyChanged("Status", value);
                }
            }
        }

        [NodeValue(DisplayName = "Title", Description = "Describes what is currently playing.", ReadOnly = true)]
        public string Title
        {
            get => mTitle;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mTitle = value;
                    OnPropertyChanged(nameof(Title));
                }
                else
                {
                    mTitle = value;
                    OnPropertyChanged(nameof(Title));
                    OnSonosPropertyChanged("Title", value);
                }
            }
        }

        [NodeValue(DisplayName = "Thumbnail", Description = "The picture of a song or streaming resource (e.g. radio).", ReadOnly = true, Hidden = true)]
        public string Thumbnail
        {
            get => mThumbnail;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mThumbnail = value;
                    OnPropertyChanged(nameof(Thumbnail));

                }
                else
                {
                    mThumbnail = value;
                    OnPropertyChanged(nameof(Thumbnail));
                    OnSonosPropertyChanged("Thumbnail", value);
                }
            }
        }

        /// <summary>
        /// When enabled and connected, a new value in seconds causes a seek; for example, 90 seeks
        /// to 00:01:30. A follower forwards the value to its coordinator's CurrentPosition, whose
        /// own setter does the seeking, while a standalone speaker seeks itself.
        /// </summary>
        [NodeValue(DisplayName = "Current Position", Description = "Position of a currently playing song in seconds.")]
        public int CurrentPosition
        {
            get => mCurrentPosition;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mCurrentPosition = value;
                    OnPropertyChanged(nameof(CurrentPosition));
                }
                else if (Connected)
                {
                    mCurrentPosition = value;
                    OnPropertyChanged(nameof(CurrentPosition));

                    if (StreamingFromOtherSonos && mSonosCoordinator != null)
                    {
                        mSonosCoordinator.CurrentPosition = mCurrentPosition;
                    }
                    else
                    {
                        SonosDriver.SeekAsync(TimeSpan.FromSeconds(mCurrentPosition)).GetAwaiter().GetResult();
                    }

                    // Keeps the timer's starting point in step, so later ticks count on from the
                    // new position instead of from the old report.
                    CurrentPositionInfo.TrackCurrentTime = TimeSpan.FromSeconds(mCurrentPosition);
                    OnSonosPropertyChanged("CurrentPosition", value);
                }
            }
        }

        /// <summary>
        /// When enabled, only the Mode of the incoming enum is copied, so the name list built by
        /// GetFavourites stays in place. The name for that mode selects the favourite by Title,
        /// which is then played; with no list loaded or no matching title, nothing plays.
        /// </summary>
        private BOSEnum mFavouritesEnum = new BOSEnum();
        [NodeValue(DisplayName = "Favourites", Description = "Favourites")]
        public BOSEnum FavouritesEnum
        {
            get => mFavouritesEnum;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mFavouritesEnum = value;
                    OnPropertyChanged(nameof(FavouritesEnum));
                }
                else
                {
                    mFavouritesEnum.Mode = value.Mode;

                    var favourite = Favourites?.FirstOrDefault(x => x.Title == mFavouritesEnum.GetName());
                    if (favourite != null)
                    {
                        PlayFavourite(favourite.Title);
                    }
                }
            }
        }

        /// <summary>
        /// Same selection scheme as FavouritesEnum, applied to Playlists and PlayPlaylist.
        /// </summary>
        private BOSEnum mPlaylistsEnum = new BOSEnum();
        [NodeValue(DisplayName = "Playlists", Description = "Playlists")]
        public BOSEnum PlaylistsEnum
        {
            get => mPlaylistsEnum;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mPlaylistsEnum = value;
                    OnPropertyChanged(nameof(PlaylistsEnum));
                }
                else
                {
                    mPlaylistsEnum.Mode = value.Mode;

                    var playlist = Playlists?.FirstOrDefault(x => x.Title == mPlaylistsEnum.GetName());
                    if (playlist != null)
                    {
                        PlayPlaylist(playlist.Title);
                    }
                }
            }
        }

        [NodeValue(Hidden = true)]
        public string MusicServicesSubUrl
        {
            get => mMusicServicesSubUrl;
            set
            {
                mMusicServicesSubUrl = value;
                OnPropertyChanged(nameof(MusicServicesSubUrl));
            }
        }
        private string mMusicServicesSubUrl;

        [NodeValue(Hidden = true)]
        public string RenderingControlSubUrl
        {
            get => mRenderingControlSubUrl;
            set
            {
                mRenderingControlSubUrl = value;
                OnPropertyChanged(nameof(RenderingControlSubUrl));
            }
        }
        private string mRenderingControlSubUrl;

        [NodeValue(Hidden = true)]
        public string AvTransportSubUrl
        {
            get => mAvTransportSubUrl;
            set
            {
                mAvTransportSubUrl = value;
                OnPropertyChanged(nameof(AvTransportSubUrl));
            }
        }
        private string mAvTransportSubUrl;

        /// <summary>
        /// Set by UpdateAvTransportUri; it is true while the transport URI contains the
        /// x-rincon:RINCON marker.
        /// </summary>
        [NodeValue(Hidden = false, ReadOnly = true)]
        public bool StreamingFromOtherSonos
        {
            get => mStreamingFromOtherSonos;
            set
            {
                mStreamingFromOtherSonos = value;
                OnPropertyChanged(nameof(StreamingFromOtherSonos));
            }
        }

        /// <summary>
        /// Recomputed on every read from IPAddress through NetworkAddressHelper.GetLocalIP.
        /// </summary>
        public string LocalAddress => NetworkAddressHelper.GetLocalIP(IPAddress);

        /// <summary>
        /// Looks up the parent master node through the host on every read; GetSonosByUuid uses the
        /// same lookup.
        /// </summary>
        public SonosMaster SonosMaster => (SonosMaster)Host.GetParentObject(typeof(SonosMaster));

        /// <summary>
        /// Each async void node function catches every exception and writes it to the debug log, so
        /// a failing command never reaches the caller. The caller gets control back at the first
        /// await, before the command has finished.
        /// </summary>
        [NodeFunction(DisplayName = "Play Favourite")]
        public async void PlayFavourite(string favouriteName)
        {
            try
            {
                await PlayFavouriteGroupAsync(favouriteName);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Play Playlist")]
        public async void PlayPlaylist(string playlistName)
        {
            try
            {
                await PlayPlaylistGroupAsync(playlistName);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Play", Description = "Sonos play command.")]
        public async void Play()
        {
            try
            {
                await PlayGroupAsync();
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Pause", Description = "Sonos pause command.")]
        public async void Pause()
        {
            try
            {
                // A disconnected node ignores the command without logging anything.
                if (!Connected)
                {
                    return;
                }

                await SonosDriver.PauseAsync();
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Stop", Description = "Sonos stop command.")]
        public async void SonosStop()
        {
            try
            {
                if (!Connected)
                {
                    return;
                }

                await SonosDriver.StopPlaybackAsync();

            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Next", Description = "Sonos next command.")]
        public async void Next()
        {
            try
            {
                if (!Connected)
                {
                    return;
                }

                // When no positive track duration has been reported, the skip is ignored.
                if (CurrentPositionInfo.TrackDuration.TotalSeconds <= 0)
                {
                    return;
                }

                // Ignored on the last queue entry: at position 5 of 5 nothing happens, while at 3
                // of 5 NextAsync runs.
                if (QueueCurrentPosition == QueueNumberOfTracks)
                {
                    return;
                }

                await SonosDriver.NextAsync();
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Previous", Description = "Sonos previous command.")]
        public async void Previous()
        {
            try
            {
                if (!Connected)
                {
                    return;
                }

                if (CurrentPositionInfo.TrackDuration.TotalSeconds <= 0)
                {
                    return;
                }

                // Goes to the previous track only within the first 4 seconds of a track that is
                // not the first in the queue; otherwise it restarts the current track. At 10 s, or
                // on queue entry 1, it seeks to 0; at 3 s on entry 2 it calls PreviousAsync.
                if (CurrentPosition > 4 || QueueCurrentPosition == 1)
                {
                    await SonosDriver.SeekAsync(new TimeSpan(0));
                    return;
                }

                await SonosDriver.PreviousAsync();
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Play station URI", Description = "Change the station by the streaming URI.")]
        public async void ChangeStationByUri(string stationName, string streamingUri)
        {
         
           try
            {
                await ChangeStationByUriGroupAsync(stationName, streamingUri);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Play File from URL", Description = "Play file from URL.")]
        public async void PlayFileUrl(string fileUrl)
        {
            try
            {
                await PlayFileUrlGroupAsync(fileUrl);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Play File (Music Library)", Description = "Play file from music folder that Sonos have access to. (Example: //COMPUTERNAME/Music/01.mp3)")]
        public async void PlayMusicLibraryFile(string address)
        {
            try
            {
                await PlayMusicLibraryFileGroupAsync(address);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Leave Group")]
        public async void LeaveGroup()
        {
            try
            {
                // Unlike the other commands, this one does not check Connected first.
                await SonosDriver.BecomeCoordinatorOfStandaloneGroupAsync();
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Remember Now Playing", Category = "Alarm")]
        public void RememberNowPlaying()
        {
            // Reads AvTransportData, which OnInit creates and UpdateAvTransportUri keeps current,
            // so the saved URI is whatever the last update reported.
            StatusPrevious = Status;
            AvTransportDataPreviousURI = AvTransportData.URI;
            AvTransportDataPreviousMetaData = AvTransportData.MetaData;
        }

        [NodeFunction(DisplayName = "Resume", Description = "Play what was saved with RememberNowPlaying()", Category = "Alarm")]
        public async void Resume()
        {
            try
            {
                if (!Connected)
                {
                    return;
                }

                // With nothing remembered, the speaker is stopped instead.
                if (string.IsNullOrWhiteSpace(AvTransportDataPreviousURI))
                {
                    // Don't know which to resume, nor how - let's just stop and don't bother.
                    SonosStop();
                    return;
                }

                // For a queue source the URI is not set again; the speaker only advances to the
                // next track on its current queue.
                if (AvTransportDataPreviousURI.Contains("x-rincon-queue"))
                {
                    // Was playing from a queue, let's just press on to next track on this queue.
                    await SonosDriver.NextAsync();
                    return;
                }


                // Stream URIs are restored with their saved metadata; any other URI is set with
                // empty metadata.
                if (AvTransportDataPreviousURI.Contains("x-sonosapi-stream"))
                {
                    // Radio
                    await SonosDriver.SetAvTransportUriFileAsync(AvTransportDataPreviousURI, AvTransportDataPreviousMetaData);
                }
                else
                {
                    await SonosDriver.SetAvTransportUriFileAsync(AvTransportDataPreviousURI, "");
                }


                // A source that was stopped or paused is reloaded and left paused. Any other saved
                // status, including null, sets EnforcePlay and starts playback.
                if (StatusPrevious == "STOPPED" || StatusPrevious == "PAUSED_PLAYBACK")
                {
                    await SonosDriver.PauseAsync();
                }
                else
                {
                    EnforcePlay = true;
                    await SonosDriver.PlayAsync();
                }
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.System, ex.ToString());
            }
        }

        [NodeFunction(DisplayName = "Get Favourites", Description = "Get favourites list.")]
        public List<Favourite> GetFavourites()
        {
            // Blocks on the driver, rebuilds the enum's names from the titles in list order, and
            // broadcasts the new enum.
            Favourites = SonosDriver.GetFavouritesAsync().GetAwaiter().GetResult();

            mFavouritesEnum.CreateFromList(Favourites.Select(x => x.Title).ToList());
            OnSonosPropertyChanged("FavouritesEnum", FavouritesEnum);

            return Favourites;
        }

        [NodeFunction(DisplayName = "Get Playlists", Description = "Get playlists.")]
        public List<Playlist> GetPlaylists()
        {
            Playlists = SonosDriver.GetPlaylistsAsync().GetAwaiter().GetResult();

            mPlaylistsEnum.CreateFromList(Playlists.Select(x => x.Title).ToList());
            OnSonosPropertyChanged("PlaylistsEnum", PlaylistsEnum);

            return Playlists;
        }

        [NodeFunction(Hidden = true)]
        public string GetImage()
        {
            // Returns an empty string when disconnected or when no thumbnail is known.
            if (Connected && !string.IsNullOrEmpty(Thumbnail))
            {
                return SonosDriver.GetImageAsync(Thumbnail).GetAwaiter().GetResult();
            }
            return "";
        }

        protected override void OnInit()
        {
            base.OnInit();

            AvTransportData = new AvTransportData();

            // Ticks once per second. It is created here but only started by UpdateCurrentPosition.
            mTrackPositionTimer = new Timer(1000);
            mTrackPositionTimer.Elapsed += OnTrackPostionTimerChange;

            SonosDriver = new SonosHttpDriver(this);

            mCoordinatorConnectionRetryCounter = 0;
            // A fresh source for this run; OnStopAsync cancels and disposes it.
            mCoordinatorConnectionRetryCt = new CancellationTokenSource();
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            if (!Enabled)
            {
                return;
            }

            // Only a literal IP address passes this check, so with a host name the start skips the
            // position reset and the loading of favourites and playlists.
            if (!System.Net.IPAddress.TryParse(IPAddress, out _))
            {
                return;
            }

            // Duration is reset through the property, which broadcasts it. Position is reset
            // through the field plus ForcePropertyChange, so no seek is sent to the device.
            TrackDuration = 0;
            mCurrentPosition = 0;
            Host.ForcePropertyChange(nameof(CurrentPosition));

            // Favourites and playlists load on a pool thread, so the start does not wait on the
            // blocking driver calls.
            _ = Task.Run(() =>
            {
                GetFavourites();
                GetPlaylists();
            });
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Unhooks and disposes the timer. Setting it to null turns the ?. calls in
            // UpdateCurrentPosition and StopTrackPositionTimer into no-ops.
            if (mTrackPositionTimer != null)
            {
                mTrackPositionTimer.Elapsed -= OnTrackPostionTimerChange;
                mTrackPositionTimer.Stop();
                mTrackPositionTimer.Close();
                mTrackPositionTimer.Dispose();
                mTrackPositionTimer = null;
            }

            // Cancelling ends any pending coordinator retry delay and makes
            // HandleCoordinatorConnection return at once.
            if (mCoordinatorConnectionRetryCt != null)
            {
                await mCoordinatorConnectionRetryCt.CancelAsync();
            }
            mCoordinatorConnectionRetryCt?.Dispose();
        }

        public override void OnConvert()
        {
            base.OnConvert();

            // A speaker under any parent other than the speaker list is moved to the Speakers path
            // of the parent's master node. The master node is created first if the lookup returns
            // null.
            if (!(Host.Parent.NodeObject is SonosSpeakers))
            {
                NodeHost master = Host.Parent.GetNode("Sonos Master", true);
                if (master == null)
                {
                    master = Host.Parent.AddSubnode("Sonos Master", new SonosMaster());
                }
                Host.Move(master.Path + "\\Speakers", -1);
            }
        }

        // We call PlayAsynGroup in Play() and similar, hence it should be thread safe on its own as long as the Sonos
        // zone/group design/links / sonos settings is correctly configured
#pragma warning disable 4014
        public async Task PlayGroupAsync(EnforceGroupSettingsDelegate groupDelegate = null)
        {
            // The GroupAsync methods return quietly when disconnected and otherwise await the
            // driver. Unlike the async void wrappers, they let exceptions reach their caller.
            if (!Connected)
            {
                return;
            }

            await SonosDriver.PlayAsync(groupDelegate);
        }

        public async Task PlayFavouriteGroupAsync(string favouriteName, EnforceGroupSettingsDelegate groupDelegate = null)
        {
            if (!Connected)
            {
                return;
            }

            // SingleOrDefault throws if two favourites share the title or if Favourites has not
            // been loaded yet. An unknown title does nothing.
            var favourite = Favourites.SingleOrDefault(x => x.Title == favouriteName);

            if (favourite != null)
            {
                // Set before the driver calls, so that a transport URI update arriving while the
                // favourite loads still finds it set.
                EnforcePlay = true;

                await SonosDriver.PlayFavouriteAsync(favourite);

                await SonosDriver.PlayAsync(groupDelegate);
            }
        }

        public async Task PlayPlaylistGroupAsync(string playlistName, EnforceGroupSettingsDelegate groupDelegate = null)
        {
            if (!Connected)
            {
                return;
            }

            var playlist = Playlists.SingleOrDefault(x => x.Title == playlistName);

            if (playlist != null)
            {
                // The order matters: the queue is emptied, filled with the playlist and selected
                // as the source before PlayAsync, so playback starts the playlist rather than the
                // previous source.
                await SonosDriver.ClearQueueAsync();
                await SonosDriver.AddPlaylistToQueueAsync(playlist.URI, 0);
                await SonosDriver.SetPlayerFocusOnQueueAsync();

                EnforcePlay = true;

                await SonosDriver.PlayAsync(groupDelegate);
            }
        }

        public async Task ChangeStationByUriGroupAsync(string stationName, string streamingUri, EnforceGroupSettingsDelegate groupDelegate = null)
        {
            if (!Connected)
            {
                return;
            }

            // Wraps the name and URI for the driver, which sets them as the transport source
            // before playback is started.
            RadioStation radioStation = new RadioStation()
            {
                StationName = stationName,
                StreamingUrl = streamingUri
            };

            await SonosDriver.SetAvTransportUriRadioStationAsync(radioStation);

            EnforcePlay = true;

            await SonosDriver.PlayAsync(groupDelegate);
        }

        public async Task PlayFileUrlGroupAsync(string fileUrl, EnforceGroupSettingsDelegate groupDelegate = null)
        {
            if (!Connected)
            {
                return;
            }

            await SonosDriver.SetAvTransportUriFileAsync(fileUrl, "");

            EnforcePlay = true;

            await SonosDriver.PlayAsync();
        }

        public async Task PlayMusicLibraryFileGroupAsync(string address, EnforceGroupSettingsDelegate groupDelegate = null)
        {
            if (!Connected)
            {
                return;
            }

            await SonosDriver.SetAvTransportUriFileAsync("x-file-cifs:" + address, "");

            EnforcePlay = true;

            await SonosDriver.PlayAsync(groupDelegate);
        }

        public void ImageChanged(string uri)
        {
            // Goes through the Thumbnail property, so the change is broadcast to following
            // speakers when the enabled branch is taken.
            Thumbnail = uri;
        }

        public async Task GetPositionInfoAsync()
        {
            await SonosDriver.GetPositionInfoAsync();
        }

        public void UpdateCurrentPosition(PositionInfo positionInfo)
        {
            // The timer is stopped while the fields change, so a tick cannot add a second to
            // half-updated data. Restarting it afterwards makes the next tick come a full second
            // after this report.
            CurrentPositionInfo = positionInfo;

            mTrackPositionTimer?.Stop();

            TrackDuration = (int)CurrentPositionInfo.TrackDuration.TotalSeconds;
            // Position goes to the field, not the property, so a reported position is not sent
            // back to the device as a seek.
            mCurrentPosition = (int)CurrentPositionInfo.TrackCurrentTime.TotalSeconds;
            Host.ForcePropertyChange(nameof(CurrentPosition));

            OnSonosPropertyChanged("TrackDuration", (int)CurrentPositionInfo.TrackDuration.TotalSeconds);
            OnSonosPropertyChanged("CurrentPosition", (int)CurrentPositionInfo.TrackCurrentTime.TotalSeconds);

            mTrackPositionTimer?.Start();
        }

        public void StopTrackPositionTimer()
        {
            mTrackPositionTimer?.Stop();
        }

        public void UnsubscribeFromCoordinator()
        {
            if (mSonosCoordinator != null)
            {
                // if the Sonos speaker "this" is streaming from another Sonos, then the mSonosCoordinator variable + event handler will be set.
                mSonosCoordinator.SonosPropertyChanged -= CoordinatorPropertyChanged;
                mSonosCoordinator = null;
            }
        }

        private void OnTrackPostionTimerChange(object source, ElapsedEventArgs e)
        {
            // A follower takes its position from the coordinator's events, so its own timer is
            // stopped on the first tick.
            if (StreamingFromOtherSonos)
            {
                StopTrackPositionTimer();
                return;
            }

            // Advances only while PLAYING and either before the end or with a duration of 0, so an
            // endless stream keeps counting. At 59 of 60 s the position moves to 60, and on the
            // next tick the code falls through to the check below.
            if (CurrentPositionInfo.TrackCurrentTime < CurrentPositionInfo.TrackDuration ||
                (int)CurrentPositionInfo.TrackDuration.TotalSeconds == 0)
            {
                if (Status == "PLAYING")
                {
                    CurrentPositionInfo.TrackCurrentTime = CurrentPositionInfo.TrackCurrentTime.Add(TimeSpan.FromSeconds(1));
                    mCurrentPosition = (int)CurrentPositionInfo.TrackCurrentTime.TotalSeconds;
                    OnSonosPropertyChanged("CurrentPosition", (int)CurrentPositionInfo.TrackCurrentTime.TotalSeconds);
                    Host.ForcePropertyChange(nameof(CurrentPosition));
                    return;
                }
            }

            // Stops the timer for any known status other than paused or transitioning, such as
            // PLAYING at the track end or STOPPED. While paused, transitioning or with no status
            // yet, the timer keeps ticking without advancing.
            if (Status != null && !(Status == "PAUSED_PLAYBACK" || Status == "TRANSITIONING"))
            {
                mTrackPositionTimer.Stop();
            }
        }

        /// <summary>
        /// The Update methods take values reported by the device. They write the field directly so
        /// the setter does not send the value back, then notify the host and the following
        /// speakers.
        /// </summary>
        public void UpdateVolume(int value)
        {
            mVolume = value;
            Host.ForcePropertyChange(nameof(Volume));
            OnSonosPropertyChanged("Volume", value);
        }

        public void UpdateMuteStatus(bool value)
        {
            mMute = value;
            Host.ForcePropertyChange(nameof(Mute));
            OnSonosPropertyChanged("Mute", value);
        }

        public void UpdateLoudness(bool value)
        {
            mLoudness = value;
            Host.ForcePropertyChange(nameof(Loudness));
            OnSonosPropertyChanged("Loudness", value);
        }

        public void UpdateBass(int value)
        {
            mBass = value;
            Host.ForcePropertyChange(nameof(Bass));
            OnSonosPropertyChanged("Bass", value);
        }

        public void UpdateTreble(int value)
        {
            mTreble = value;
            Host.ForcePropertyChange(nameof(Treble));
            OnSonosPropertyChanged("Treble", value);
        }

        public void UpdateAvTransportUri(string uri)
        {
            AvTransportData.URI = uri;

            if (EnforcePlay) // Play has been called, but wasn't in Play state and we asked for things - play now
            {
                if (Status != "PLAYING")
                {
                    Play();
                }
                // Cleared whether or not Play was needed, so one play request causes at most one
                // extra Play call.
                EnforcePlay = false;
            }
            // Streaming from other Sonos?
            string control = "x-rincon:RINCON";
            // A URI containing x-rincon:RINCON marks this speaker as a follower; any other URI
            // marks it as its own source.
            bool streamingFromOtherSonos = AvTransportData.URI.Contains(control);
            // Assigns only on a change, so the property notification fires only on real
            // transitions.
            if (streamingFromOtherSonos != StreamingFromOtherSonos)
            {
                StreamingFromOtherSonos = streamingFromOtherSonos;
            }

            HandleCoordinatorConnection();
        }

        /// <summary>
        /// Runs on every transport URI update and again from delayed retries. The check below lets
        /// a retry that fires after OnStopAsync end without doing any work.
        /// </summary>
        private void HandleCoordinatorConnection()
        {
            if (mCoordinatorConnectionRetryCt == null || mCoordinatorConnectionRetryCt.IsCancellationRequested)
            {
                // This a stopped node
                return;
            }
            if (StreamingFromOtherSonos)
            {
                var coordinatorUuid = Common.Helpers.StringExtract(AvTransportData.URI, "x-rincon:");
                if (!string.IsNullOrEmpty(coordinatorUuid))
                {
                    // Nothing changes while the same coordinator stays subscribed, so repeated URI
                    // updates do not subscribe again.
                    if (mSonosCoordinator == null || mSonosCoordinator.Uuid != coordinatorUuid)
                    {
                        UnsubscribeFromCoordinator();

                        mSonosCoordinator = GetSonosByUuid(coordinatorUuid);

                        if (mSonosCoordinator != null)
                        {
                            mSonosCoordinator.UnsubscribeFromCoordinator(); // paranoid?
                            // Title and thumbnail are copied at once, because later values arrive
                            // only through the coordinator's events.
                            mSonosCoordinator.SonosPropertyChanged += CoordinatorPropertyChanged;
                            Thumbnail = mSonosCoordinator.Thumbnail;
                            Title = mSonosCoordinator.Title;

                            mCoordinatorConnectionRetryCounter = 0;
                        }
                        else
                        {
                            // Allows up to 21 retries 30 s apart (the counter goes from 0 through
                            // 20). After that, each further failed update only logs, and the
                            // counter resets only on a successful lookup.
                            if (mCoordinatorConnectionRetryCounter > 20)
                            {
                                WriteDebug(DebugLogSourceType.System, "Cannot get coordinator to which this speaker belongs to.");
                            }
                            else
                            {
                                mCoordinatorConnectionRetryCounter++;
                                // The continuation runs even when the delay is cancelled; the
                                // check at the top of this method then returns.
                                Task.Delay(30000, mCoordinatorConnectionRetryCt.Token).ContinueWith(task => { HandleCoordinatorConnection(); });
                            }
                        }
                    }
                }
                else
                {
                    WriteDebug(DebugLogSourceType.Debug, "Could not get coordinator UUID from " + AvTransportData.URI);
                }
            }
            else
            {
                // Streaming from itself. If this Speaker is still expecting to have a coordinator, unsubscribe.
                if (mSonosCoordinator != null)
                {
                    UnsubscribeFromCoordinator();
                }
            }
        }

        private Sonos GetSonosByUuid(string uuid)
        {
            var sonosMaster = (SonosMaster)Host.GetParentObject(typeof(SonosMaster));
            // Returns null when no speaker under the master has the UUID, and
            // HandleCoordinatorConnection answers that with a retry.
            return sonosMaster.Speakers.SingleOrDefault(x => x.Uuid == uuid);
        }

        // All external/UI communication should go through these methods as the speaker could be member of a group / zone.
        private void OnSonosPropertyChanged(string propertyName, object propertyValue)
        {
            SonosPropertyChangedEventArgs args = new SonosPropertyChangedEventArgs
            {
                PropertyName = propertyName,
                PropertyValue = propertyValue
            };

            // Followers attach CoordinatorPropertyChanged here, so each change reaches them
            // synchronously on the thread that made it.
            SonosPropertyChanged?.Invoke(this, args);
        }

        private void CoordinatorPropertyChanged(object sender, SonosPropertyChangedEventArgs e)
        {
            // An event that arrives after this speaker has gone back to its own source detaches it
            // from the coordinator.
            if (!StreamingFromOtherSonos)
            {
                // Not streaming, unsubscribe/decouple from coordinator
                UnsubscribeFromCoordinator();
                return;
            }

            switch (e.PropertyName)
            {
                case "TrackDuration":
                    // Goes through the property, so the value is stored and also rebroadcast to
                    // this speaker's own subscribers.
                    TrackDuration = (int)e.PropertyValue;
                    break;
                case "CurrentPosition":
                    mCurrentPosition = (int)e.PropertyValue; // Don't want to seek anything, coordinator should keep track
                    Host.ForcePropertyChange(nameof(CurrentPosition));
                    break;
                case "Title":
                    Title = (string)e.PropertyValue;
                    break;
                case "Thumbnail":
                    Thumbnail = (string)e.PropertyValue;
                    break;
                case "Status":
                    Status = (string)e.PropertyValue;
                    break;
                // Volume, mute, bass, treble, loudness and the enums are not copied; a follower
                // keeps its own values for these.
                default:
                    break;
            }
        }
#pragma warning restore 4014
    }
}
