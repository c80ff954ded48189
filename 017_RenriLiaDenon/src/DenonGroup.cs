/*
 * Presents a set of Denon speakers as one node. The speakers configured in Speakers are resolved
 * to Denon nodes, and the first of them acts as coordinator. The readable state (volume, mute,
 * track, status, title, thumbnail, position) mirrors the coordinator: each getter reads it, and
 * values it pushes through DenonPropertyChanged are cached. OnStartAsync subscribes to that event
 * and OnStopAsync removes the subscription. A setter either stores its value and raises a change,
 * or, when PropertiesSetterActionEnabled is true, becomes a command. Playback commands first
 * regroup the coordinator to the configured speakers if needed, while volume and mute go to each
 * speaker directly.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using RenriLia.Denon.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Denon
{
    [Serializable]
    [NodeInfo(DisplayName = "Group", Icon = "Group.svg", Info = "Group of Denon speakers.", Parents = "RenriLia.Denon.DenonGroups, RenriLia.Denon", Controls = "RenriLia.Denon.Controls.NowPlaying, RenriLia.Denon")]
    public class DenonGroup : NodeBase
    {
        #region Members

        /// <summary>
        /// Set in OnStartAsync to the first configured speaker and cleared in OnStopAsync. While it
        /// is null, getters return the last cached value and coordinator-only commands do nothing.
        /// </summary>
        Denon? mGroupCoordinator;
        /// <summary>
        /// Cached state, refreshed by the getters, by OnStartAsync and by
        /// Denon_DenonPropertyChanged, and returned unchanged while there is no coordinator.
        /// </summary>
        int mVolume;
        bool mMute;
        int mTrackDuration;
        string? mStatus;
        string? mTitle;
        string? mThumbnail;
        int mCurrentPosition;

        /// <summary>
        /// Replaced wholesale when the coordinator reports an enum change. In command mode the
        /// setters copy only Mode onto these existing instances.
        /// </summary>
        BOSEnum mPlaylistsEnum = new BOSEnum();
        BOSEnum mFavouritesEnum = new BOSEnum();
        BOSEnum mInputsEnum = new BOSEnum();

        #endregion

        #region Init

        public DenonGroup() : base()
        {
        }

        public DenonGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // A new node starts with an empty speaker list, so GetGroupSpeakers has a list to
            // iterate and there is no coordinator until speakers are added.
            Speakers = new SpeakersGroup();
        }
        #endregion

        #region Configuration

        SpeakersGroup mSpeakers;
        [NodeSetting(DisplayName = "Speakers", Description = "List of speakers which belong to this group.", Editor = "Devices.Denon.SpeakersTypeEditor")]
        public SpeakersGroup Speakers
        {
            get { return mSpeakers; }
            set
            {
                mSpeakers = value;
                OnPropertyChanged("Speakers");
            }
        }

        /// <summary>
        /// Speakers the coordinator currently reports as grouped with it. It is empty when there is
        /// no coordinator or its list is null, which never matches a non-empty configured set.
        /// </summary>
        IEnumerable<Denon> DenonGroupMembers => mGroupCoordinator?.GroupSpeakerList ?? new List<Denon>();

        #endregion

        #region Node properties

        [NodeValue(DisplayName = "Volume", Description = "Set volume.", Template = "Volume")]
        public int Volume
        {
            get
            {
                // Reading refreshes the cache, so after OnStopAsync the getter still returns the
                // last value it saw.
                if (mGroupCoordinator != null)
                    mVolume = mGroupCoordinator.Volume;
                return mVolume;
            }
            set
            {
                // When false, the write only stores the value and notifies. When true, a volume
                // command goes to every configured speaker, and mVolume changes only once the
                // coordinator reports back or a getter reads it.
                if (!PropertiesSetterActionEnabled)
                {
                    mVolume = value;
                    OnPropertyChanged("Volume");
                }
                else
                    SetVolume(value);
            }
        }

        [NodeValue(DisplayName = "Mute", Description = "Mute.", Template = "Mute")]
        public bool Mute
        {
            get
            {
                if (mGroupCoordinator != null)
                    mMute = mGroupCoordinator.Mute;
                return mMute;
            }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mMute = value;
                    OnPropertyChanged("Mute");
                }
                else
                {
                    // Mutes or unmutes every configured speaker, not just the coordinator.
                    if (value)
                        MuteGroup();
                    else
                        UnmuteGroup();
                }
            }
        }

        [NodeValue(DisplayName = "Track Duration", Description = "The duration of the current track in seconds.", ReadOnly = true)]
        public int TrackDuration
        {
            get
            {
                if (mGroupCoordinator != null)
                    mTrackDuration = mGroupCoordinator.TrackDuration;
                return mTrackDuration;
            }
        }

        [NodeValue(DisplayName = "Status", Description = "Current status of the Denon", ReadOnly = true)]
        public string? Status
        {
            get
            {
                if (mGroupCoordinator != null)
                    mStatus = mGroupCoordinator.Status;
                return mStatus;
            }
        }

        [NodeValue(DisplayName = "Title", Description = "Describes what is currently playing.", ReadOnly = true)]
        public string? Title
        {
            get
            {
                if (mGroupCoordinator != null)
                    mTitle = mGroupCoordinator.Title;
                return mTitle;
            }
        }

        [NodeValue(DisplayName = "Thumbnail", Description = "The picture of a song or streaming resource (e.g. radio).", ReadOnly = true, Hidden = true)]
        public string? Thumbnail
        {
            get
            {
                if (mGroupCoordinator != null)
                    mThumbnail = mGroupCoordinator.Thumbnail;
                return mThumbnail;
            }
        }

        [NodeValue(DisplayName = "Current Position", Description = "Position of a currently playing song in seconds.")]
        public int CurrentPosition
        {
            get
            {
                if (mGroupCoordinator != null)
                    mCurrentPosition = mGroupCoordinator.CurrentPosition;
                return mCurrentPosition;
            }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mCurrentPosition = value;
                    OnPropertyChanged("CurrentPosition");
                }
                else
                {
                    // Seeking is sent only to the coordinator; with no coordinator the write is
                    // dropped.
                    if (mGroupCoordinator != null)
                        mGroupCoordinator.CurrentPosition = value;
                }
            }
        }

        [NodeValue(DisplayName = "Favourites", Description = "Favourites")]
        public BOSEnum FavouritesEnum
        {
            get
            {
                return mFavouritesEnum;
            }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mFavouritesEnum = value;
                    OnPropertyChanged("FavouritesEnum");
                }
                else
                {
                    // Only Mode is copied onto the stored enum, whose GetName then gives the title
                    // to look up.
                    mFavouritesEnum.Mode = value.Mode;

                    // FindIndex is zero-based but PlayFavourite takes a one-based number, so a
                    // match at index 2 sends "3". With no match, no coordinator or no list the
                    // index is -1, and "0" is sent.
                    var favIndex = mGroupCoordinator?.Favourites?.FindIndex(x => x.Title == mFavouritesEnum.GetName()) ?? -1;

                    PlayFavourite((favIndex + 1).ToString());
                }
            }
        }

        [NodeValue(DisplayName = "Playlists", Description = "Playlists")]
        public BOSEnum PlaylistsEnum
        {
            get
            {
                return mPlaylistsEnum;
            }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mPlaylistsEnum = value;
                    OnPropertyChanged("PlaylistsEnum");
                }
                else
                {
                    mPlaylistsEnum.Mode = value.Mode;

                    // Playlists are matched by name and played by CID; if nothing matches, no
                    // command is sent.
                    var playlist = mGroupCoordinator?.Playlists?.FirstOrDefault(x => x.Name == mPlaylistsEnum.GetName());
                    if (playlist != null)
                        PlayPlaylist(playlist.CID);
                }
            }
        }

        [NodeValue(DisplayName = "Inputs", Description = "Inputs")]
        public BOSEnum InputsEnum
        {
            get
            {
                return mInputsEnum;
            }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mInputsEnum = value;
                    OnPropertyChanged("InputsEnum");
                }
                else
                {
                    mInputsEnum.Mode = value.Mode;

                    // Inputs are matched by name and selected by MID; if nothing matches, no
                    // command is sent.
                    var input = mGroupCoordinator?.Inputs?.FirstOrDefault(x => x.Name == mInputsEnum.GetName());
                    if (input != null)
                        SelectInput(input.MID);
                }
            }
        }

        /// <summary>
        /// Filled with the host's name in OnStartAsync.
        /// </summary>
        string roomName = string.Empty;
        [NodeValue(DisplayName = "Room Name", ReadOnly = true, Hidden = true)]
        public string RoomName
        {
            get
            {
                return roomName;
            }
            set
            {
                roomName = value;
                OnPropertyChanged("RoomName");
            }
        }

        #endregion

        #region Node functions

        [NodeFunction(DisplayName = "Play", Description = "Play group.")]
        public void Play()
        {
            // Regrouping runs before every playback command so that the command plays on the
            // configured set of speakers.
            SyncPresetGroupWithDenonGroupState();
            mGroupCoordinator?.Play();
        }

        [NodeFunction(DisplayName = "Pause", Description = "Pause group.")]
        public void Pause()
        {
            SyncPresetGroupWithDenonGroupState();
            mGroupCoordinator?.Pause();
        }

        [NodeFunction(DisplayName = "Stop", Description = "Stop group.")]
        public void Stop()
        {
            SyncPresetGroupWithDenonGroupState();
            mGroupCoordinator?.Stop();
        }

        [NodeFunction(DisplayName = "Next")]
        public void Next()
        {
            SyncPresetGroupWithDenonGroupState();
            mGroupCoordinator?.Next();
        }

        [NodeFunction(DisplayName = "Previous")]
        public void Previous()
        {
            SyncPresetGroupWithDenonGroupState();
            mGroupCoordinator?.Previous();
        }

        [NodeFunction(DisplayName = "Mute", Description = "Mute group.")]
        public void MuteGroup()
        {
            // Each speaker is muted directly, with no regrouping.
            foreach (Denon denon in GetGroupSpeakers())
                denon.Mute = true;
        }

        [NodeFunction(DisplayName = "Unmute", Description = "Unmute group.")]
        public void UnmuteGroup()
        {
            foreach (Denon denon in GetGroupSpeakers())
                denon.Mute = false;
        }

        [NodeFunction(DisplayName = "Volume", Description = "Set volume for speakers in group.")]
        public void SetVolume(int volume)
        {
            foreach (Denon denon in GetGroupSpeakers())
                denon.Volume = volume;
        }

        [NodeFunction(DisplayName = "Play Favourite", Description = "Play favourite on group.")]
        public void PlayFavourite(string favouriteNumber)
        {
            SyncPresetGroupWithDenonGroupState();
            mGroupCoordinator?.PlayFavourite(favouriteNumber);
        }

        [NodeFunction(DisplayName = "Play Playlist", Description = "Play playlist on group.")]
        public void PlayPlaylist(string playlistNumber)
        {
            SyncPresetGroupWithDenonGroupState();
            mGroupCoordinator?.PlayPlaylist(playlistNumber);
        }

        [NodeFunction(DisplayName = "Select Input", Description = "Select input source for group (inputs from coordinator).")]
        public void SelectInput(string inputName)
        {
            SyncPresetGroupWithDenonGroupState();
            mGroupCoordinator?.SelectInput(inputName);
        }

        [NodeFunction(DisplayName = "Remember Now Playing", Category = "Alarm", Hidden = true)]
        public void RememberNowPlaying()
        {
            RememberNowPlayingSettings();
        }

        [NodeFunction(Hidden = true)]
        public string GetImage()
        {
            // Returns an empty string when there is no coordinator, it is disconnected, or it has
            // no thumbnail.
            if (mGroupCoordinator == null || !mGroupCoordinator.Connected || string.IsNullOrEmpty(mGroupCoordinator.Thumbnail))
                return String.Empty;

            // Blocks the caller until the driver's asynchronous fetch completes. It passes this
            // node's Thumbnail, which the getter has just refreshed from the coordinator.
            return mGroupCoordinator.DenonTCPDriver.GetImageAsync(Thumbnail).GetAwaiter().GetResult();
        }

        [NodeFunction(Hidden = true)]
        public List<Favourite> GetCurrentFavourites()
        {
            // Returns null when there is no coordinator.
            return mGroupCoordinator?.Favourites;
        }
        [NodeFunction(Hidden = true)]
        public List<Playlist> GetCurrentPlaylists()
        {
            return mGroupCoordinator?.Playlists;
        }
        #endregion

        #region Start/Stop

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            RoomName = Host.Name;
            // The coordinator is resolved again from the current Speakers list on every start, so
            // a change to the list takes effect on the next start.
            mGroupCoordinator = GetGroupCoordinator();
            if (mGroupCoordinator != null)
            {
                // The handler is subscribed before the values are copied, so later pushes keep the
                // cache current. The copies and ForcePropertyChange calls then publish the
                // starting state through the host.
                mGroupCoordinator.DenonPropertyChanged += Denon_DenonPropertyChanged;

                mVolume = mGroupCoordinator.Volume;
                mMute = mGroupCoordinator.Mute;
                mTrackDuration = mGroupCoordinator.TrackDuration;
                mStatus = mGroupCoordinator.Status;
                mTitle = mGroupCoordinator.Title;
                mThumbnail = mGroupCoordinator.Thumbnail;
                mCurrentPosition = mGroupCoordinator.CurrentPosition;

                Host.ForcePropertyChange("Volume");
                Host.ForcePropertyChange("Mute");
                Host.ForcePropertyChange("TrackDuration");
                Host.ForcePropertyChange("Status");
                Host.ForcePropertyChange("Title");
                Host.ForcePropertyChange("Thumbnail");
                Host.ForcePropertyChange("CurrentPosition");
            }
        }

        private void SyncPresetGroupWithDenonGroupState()
        {
            // Player IDs are converted to invariant-culture strings so that both sides compare as
            // the same text.
            var groupPresetPids = GetGroupSpeakers().Select(x => x.PlayerID.ToString(CultureInfo.InvariantCulture)).ToList();
            var areSame = GroupPresetEqualsDenonGroupState(
                groupPresetPids,
                DenonGroupMembers.Select(x => x.PlayerID.ToString(System.Globalization.CultureInfo.InvariantCulture))
            );
            // Only on a mismatch is the coordinator asked to form a group from the configured IDs,
            // which list the coordinator first because it is speakers[0].
            if (!areSame)
                mGroupCoordinator?.CreateDenonGroup(groupPresetPids);
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            if (mGroupCoordinator != null)
            {
                // The handler is removed before the reference is dropped, so a stopped group no
                // longer receives the coordinator's updates.
                mGroupCoordinator.DenonPropertyChanged -= Denon_DenonPropertyChanged;
                mGroupCoordinator = null;
            }
        }

        #endregion

        #region Helpers(Methods)

        private List<Denon> GetGroupSpeakers()
        {
            List<Denon> speakers = new List<Denon>();

            // Keeps the configured order, and any reference without a host is first initialised
            // against this node's Host. The cast requires each referenced node to be a Denon.
            foreach (var speaker in Speakers.Speakers)
            {
                if (speaker.ReferencedHost == null)
                    speaker.Init(Host);

                speakers.Add((Denon)speaker.ReferencedHost.NodeObject);
            }

            return speakers;
        }

        private Denon GetGroupCoordinator()
        {
            var speakers = GetGroupSpeakers();
            // With no speakers configured there is no coordinator, and every coordinator call in
            // this class is skipped.
            if (speakers.Count > 0)
            {
                return speakers[0];
            }

            return null;
        }

        private void RememberNowPlayingSettings()
        {
            foreach (Denon denon in GetGroupSpeakers())
            {
                // Each speaker stores the group's Status, taken from the coordinator, but its own
                // transport URI and metadata.
                denon.StatusPrevious = Status;
                denon.AvTransportDataPreviousURI = denon.AvTransportData.URI;
                denon.AvTransportDataPreviousMetaData = denon.AvTransportData.MetaData;
            }
        }

        private void Denon_DenonPropertyChanged(object sender, DenonPropertyChangedEventArgs e)
        {
            // Pushed values update the cache and are republished; the enum cases only replace the
            // stored instance. Unknown names are ignored, and a value of a different type makes
            // the cast throw.
            switch (e.PropertyName)
            {
                case "TrackDuration":
                    mTrackDuration = (int)e.PropertyValue;
                    Host.ForcePropertyChange("TrackDuration");
                    break;
                case "CurrentPosition":
                    mCurrentPosition = (int)e.PropertyValue;
                    Host.ForcePropertyChange("CurrentPosition");
                    break;
                case "Title":
                    mTitle = (string)e.PropertyValue;
                    Host.ForcePropertyChange("Title");
                    break;
                case "Thumbnail":
                    mThumbnail = (string)e.PropertyValue;
                    Host.ForcePropertyChange("Thumbnail");
                    break;
                case "Status":
                    mStatus = (string)e.PropertyValue;
                    Host.ForcePropertyChange("Status");
                    break;
                case "Volume":
                    mVolume = (int)e.PropertyValue;
                    Host.ForcePropertyChange("Volume");
                    break;
                case "Mute":
                    mMute = (bool)e.PropertyValue;
                    Host.ForcePropertyChange("Mute");
                    break;
                case "FavouritesEnum":
                    mFavouritesEnum = (BOSEnum)e.PropertyValue;
                    break;
                case "PlaylistsEnum":
                    mPlaylistsEnum = (BOSEnum)e.PropertyValue;
                    break;
                case "InputsEnum":
                    mInputsEnum = (BOSEnum)e.PropertyValue;
                    break;
            }
        }
        private static bool GroupPresetEqualsDenonGroupState(IEnumerable<string> groupPresetPids, IEnumerable<string> groupMemberPids)
        {
            // Order is ignored and counts must match: {"5","7"} against {"7","5"} is equal, while
            // {"5"} against {"5","7"} is not.
            return
                groupPresetPids.Count() == groupMemberPids.Count() &&
                groupPresetPids.All(presetPid => groupMemberPids.Contains(presetPid));
        }
        #endregion
    }
}
