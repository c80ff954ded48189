/*
 * Drives a set of Sonos speakers as one group node: the Speakers setting holds references that
 * GetGroupSpeakers resolves in order, and the first resolved speaker becomes the coordinator when
 * the node starts. Volume, mute, bass, treble and loudness setters send the value to every member,
 * while playback, seeking and the read-only values go through the coordinator alone. Each value is
 * cached in a field that OnStartAsync fills and that the coordinator's SonosPropertyChanged event
 * keeps current until OnStopAsync unsubscribes. Group play calls hand EnforceGroupSetting to the
 * coordinator, and RememberNowPlaying and Resume save and restore what members and detached
 * speakers were playing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Settings;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using RenriLia.Sonos.Common;
using RenriLia.Sonos.Driver;
using System.Linq;

namespace RenriLia.Sonos
{
	[Serializable]
	[NodeInfoAttribute (DisplayName = "Group", Icon = "Group.svg", Info = "Group of Sonos speakers.", Controls = "RenriLia.Sonos.Controls.NowPlaying, RenriLia.Sonos", Parents = "RenriLia.Sonos.SonosGroups, RenriLia.Sonos")]
	public class SonosGroup : NodeBase
	{
		#region Private fields
		/// <summary>
		/// First speaker of the group, picked in OnStartAsync and reset to null in OnStopAsync;
		/// while it is null, getters return the cached fields below and the null-checked commands
		/// do nothing or only log.
		/// </summary>
		private Sonos mGroupCoordinator = null;
		/// <summary>
		/// Cached values, refreshed by the getters, by OnStartAsync and by
		/// Sonos_SonosPropertyChanged; they are what the node reports when no coordinator is set.
		/// </summary>
		private int mVolume = 0;
		private bool mMute = false;
		private int mBass = 0;
		private int mTreble = 0;
		private bool mLoudness = false;
		private int mTrackDuration = 0;
		private string mStatus;
		private string mTitle;
		private string mThumbnail;
		private int mCurrentPosition = 0;
		/// <summary>
		/// Backing field of the Speakers setting; OnCreate sets it to an empty SpeakersGroup.
		/// </summary>
		private RenriLia.Sonos.Common.SpeakersGroup mSpeakersGroup;

		/// <summary>
		/// Replaced whole by the coordinator's FavouritesEnum and PlaylistsEnum events or by a
		/// setter call with setter actions disabled; with setter actions enabled only their Mode
		/// changes.
		/// </summary>
		private BOSEnum mPlaylistsEnum = new BOSEnum ();
		private BOSEnum mFavouritesEnum = new BOSEnum ();
		/// <summary>
		/// Speakers outside the group that EnforceGroupSetting made leave this coordinator;
		/// ResumeGroupSettings resumes them and then empties the list.
		/// </summary>
		private List<Sonos> ForcedRemovedSpeakers = new List<Sonos> ();
		#endregion


		#region Public properties

		public SonosMaster Master
		{
			get
			{
				// Cast of the host's SonosMaster parent object; SonosSpeakersNode and AllSpeakers
				// both start from it.
				return (SonosMaster)Host.GetParentObject(typeof(SonosMaster));
			}
		}

		public SonosSpeakers SonosSpeakersNode
		{
			get
			{
				// First throws when the master has no SonosSpeakers descendant.
				return Master.Host.GetDescendantsNodeObjectsOfType<SonosSpeakers> ().ToList ().First ();
			}
		}
		public List<Sonos> AllSpeakers
		{
			get
			{
                // Every Sonos node under the speakers node, used by EnforceGroupSetting as the set
                // of speakers that might be following this group's coordinator.
                return SonosSpeakersNode.Host.GetDescendantsNodeObjectsOfType<Sonos>().ToList();
            }
		}
		#endregion


		#region Constructors

		public SonosGroup () { }
		public SonosGroup(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt):
            base(info, ctxt) { }
		#endregion

		protected override void OnCreate()
		{
			base.OnCreate();

			// Starts with an empty speaker list so GetGroupSpeakers has something to iterate
			// before any speaker is chosen.
			Speakers = new SpeakersGroup();
		}

		#region Node settings

		[NodeSetting(DisplayName = "Speakers", Description = "List of speakers which belong to this group.", Editor = "Devices.Sonos.SpeakersTypeEditor")]
		public RenriLia.Sonos.Common.SpeakersGroup Speakers
		{
			get { return mSpeakersGroup; }
			// Replacing the whole SpeakersGroup raises a change for Speakers, but the coordinator
			// stays as chosen in OnStartAsync.
			set { mSpeakersGroup = value; OnPropertyChanged("Speakers"); }
		}

		#endregion


		#region Node values

		[NodeValue(DisplayName = "Volume", Description = "Set volume.", Template = "Volume")]
		public int Volume
		{
			get
			{
				// Reads through the coordinator when one is set and refreshes the cache on the
				// way, so the last value is still returned after OnStopAsync.
				if (mGroupCoordinator != null)
				{
					mVolume = mGroupCoordinator.Volume;
				}

				return mVolume;
			}
			set
			{
				// With setter actions disabled the value is only stored and announced; with them
				// enabled it goes to every member through SetVolume, and the field is left to the
				// getter and the Volume event.
				if (!base.PropertiesSetterActionEnabled)
				{
					mVolume = value;
					OnPropertyChanged("Volume");
				}
				else
				{
					SetVolume(value);
				}
			}
		}

		[NodeValue(DisplayName = "Mute", Description = "Mute.", Template = "Mute")]
		public bool Mute
		{
			get
			{
				if (mGroupCoordinator != null)
				{
					mMute = mGroupCoordinator.Mute;
				}

				return mMute;
			}
			set
			{
				if (!base.PropertiesSetterActionEnabled)
				{
					mMute = value;
					OnPropertyChanged("Mute");
				}
				else
				{
					// True mutes and false unmutes every member, not just the coordinator.
					if (value == true)
						MuteGroup();
					else
						UnmuteGroup();
				}
			}
		}

		[NodeValue(DisplayName = "Bass", Description = "Set bass.", Template = "Bass")]
		public int Bass
		{
			get
			{
				if (mGroupCoordinator != null)
				{
					mBass = mGroupCoordinator.Bass;
				}

				return mBass;
			}
			set
			{
				if (!base.PropertiesSetterActionEnabled)
				{
					mBass = value;
					OnPropertyChanged("Bass");
				}
				else
				{
					SetBass(value);
				}
			}
		}

		[NodeValue(DisplayName = "Treble", Description = "Set Treble.", Template = "Bass")]
		public int Treble
		{
			get
			{
				if (mGroupCoordinator != null)
				{
					mTreble = mGroupCoordinator.Treble;
				}

				return mTreble;
			}
			set
			{
				if (!base.PropertiesSetterActionEnabled)
				{
					mTreble = value;
					OnPropertyChanged("Treble");
				}
				else
				{
					SetTreble(value);
				}
			}
		}

		[NodeValue(DisplayName = "Loudness", Description = "Set loudness.", Template = "Enabled")]
		public bool Loudness
		{
			get
			{
				if (mGroupCoordinator != null)
				{
					mLoudness = mGroupCoordinator.Loudness;
				}

				return mLoudness;
			}
			set
			{
				if (!base.PropertiesSetterActionEnabled)
				{
					mLoudness = value;
					OnPropertyChanged("Loudness");
				}
				else
				{
					SetLoudness(value);
				}
			}
		}

		[NodeValue(DisplayName = "Track Duration", Description = "The duration of the current track in seconds.", ReadOnly = true)]
		public int TrackDuration
		{
			get
			{
				if (mGroupCoordinator != null)
				{
					// Duration in seconds as reported by the coordinator; the property has no
					// setter.
					mTrackDuration = mGroupCoordinator.TrackDuration;
				}

				return mTrackDuration;
			}
		}

		[NodeValue(DisplayName = "Status", Description = "Current status of the Sonos", ReadOnly = true)]
		public string Status
		{
			get
			{
				if (mGroupCoordinator != null)
				{
					mStatus =  mGroupCoordinator.Status;
				}

				return mStatus;
			}
		}

		[NodeValue(DisplayName = "Title", Description = "Describes what is currently playing.", ReadOnly = true)]
		public string Title
		{
			get
			{
				if (mGroupCoordinator != null)
				{
					mTitle = mGroupCoordinator.Title;
				}

				return mTitle;
			}
		}

		[NodeValue(DisplayName = "Thumbnail", Description = "The picture of a song or streaming resource (e.g. radio).", ReadOnly = true, Hidden = true)]
		public string Thumbnail
		{
			get
			{
				if (mGroupCoordinator != null)
				{
					mThumbnail =  mGroupCoordinator.Thumbnail;
				}

				return mThumbnail;
			}
		}

		[NodeValue(DisplayName = "Current Position", Description = "Position of a currently playing song in seconds.")]
		public int CurrentPosition
		{
			get
			{
				if (mGroupCoordinator != null)
				{
					mCurrentPosition = mGroupCoordinator.CurrentPosition;
				}

				return mCurrentPosition;
			}
			set
			{
				if (!base.PropertiesSetterActionEnabled)
				{
					mCurrentPosition = value;
					OnPropertyChanged("CurrentPosition");
				}
				else
				{
					// Seeking goes to the coordinator only; with no coordinator the requested
					// position is dropped and the cache keeps its old value.
					if (mGroupCoordinator != null)
					{
						mGroupCoordinator.CurrentPosition = value;
					}
				}
			}
		}

		[NodeValue(DisplayName = "Favourites", Description = "Favourites")]
		public BOSEnum FavouritesEnum
		{
			get { return mFavouritesEnum; }
			set
			{
                if (!base.PropertiesSetterActionEnabled)
                {
                    mFavouritesEnum = value;
                    OnPropertyChanged("FavouritesEnum");
                }
                else
                {
                    // Not allow changing FavouritesEnum.Items and FavouritesEnum.Modes via remote setter
                    mFavouritesEnum.Mode = value.Mode; 
                    // The name is read after the new Mode is copied in, then matched by title
                    // against the coordinator's favourites, which needs a coordinator set by
                    // OnStartAsync.
                    Favourite favourite = mGroupCoordinator.Favourites.FirstOrDefault(x => x.Title == mFavouritesEnum.GetName());
                    PlayFavourite(favourite.Title);
                }
            }
		}

		[NodeValue(DisplayName = "Playlists", Description = "Playlists")]
		public BOSEnum PlaylistsEnum
		{
			get { return mPlaylistsEnum; }
			set
			{
                if (!base.PropertiesSetterActionEnabled)
                {
                    mPlaylistsEnum = value;
                    OnPropertyChanged("PlaylistsEnum");
                }
                else
                {
                    // Not allow changing PlaylistsEnum.Items and PlaylistsEnum.Modes via remote setter
                    mPlaylistsEnum.Mode = value.Mode;
                    // Same lookup as for favourites, against the coordinator's playlists.
                    Playlist playlist = mGroupCoordinator.Playlists.FirstOrDefault(x => x.Title == mPlaylistsEnum.GetName());
                    PlayPlaylist(playlist.Title);
                }
            }
		}

        private string mRoomName;
        /// <summary>
        /// Set from the host's name in OnStartAsync.
        /// </summary>
        [NodeValue(DisplayName = "Room Name", ReadOnly = true, Hidden = true)]
        public string RoomName
        {
            get { return mRoomName; }
            set { mRoomName = value; OnPropertyChanged("RoomName"); }
        }

		#endregion


		#region Node functions

		[NodeFunction(DisplayName = "Mute", Description = "Mute group.")]
		public void MuteGroup()
		{
			// Each member gets the same flag; speakers in ForcedRemovedSpeakers are not touched.
			var speakers = GetGroupSpeakers();
			foreach (var speaker in speakers)
			{
				speaker.Mute = true;
			}
		}

		[NodeFunction(DisplayName = "Unmute", Description = "Unmute group.")]
		public void UnmuteGroup()
		{
			var speakers = GetGroupSpeakers();
			foreach (var speaker in speakers)
			{
				speaker.Mute = false;
			}
		}

		[NodeFunction(DisplayName = "Volume", Description = "Set volume for speakers in group.")]
		public void SetVolume(int volume)
		{
			// Writes the same absolute level to every member, so members at different levels end
			// up equal; an empty group does nothing.
			var speakers = GetGroupSpeakers();
			foreach (var speaker in speakers)
			{
				speaker.Volume = volume;
			}
		}

		[NodeFunction(DisplayName = "Bass", Description = "Set bass.")]
		public void SetBass(int bass)
		{
			var speakers = GetGroupSpeakers();
			foreach (var speaker in speakers)
			{
				speaker.Bass = bass;
			}
		}

		[NodeFunction(DisplayName = "Treble", Description = "Set bass.")]
		public void SetTreble(int treble)
		{
			var speakers = GetGroupSpeakers();
			foreach (var speaker in speakers)
			{
				speaker.Treble = treble;
			}
		}

		[NodeFunction(DisplayName = "Loudness", Description = "Set loudness.")]
		public void SetLoudness(bool loudness)
		{
			var speakers = GetGroupSpeakers();
			foreach (var speaker in speakers)
			{
				speaker.Loudness = loudness;
			}
		}

		[NodeFunction(DisplayName = "Play", Description = "Play on group coordinator.")]
		public async void Play()
		{
			// As an async void method it gives callers nothing to await or catch, so every
			// failure, including the deliberate throw for a missing coordinator, ends in the
			// driver debug log.
			try
			{
				if (mGroupCoordinator == null)
				{
					throw new NullReferenceException("Group coordinator is null.");
				}

				// EnforceGroupSetting is handed over as a callback; this method does not call it
				// itself.
				await mGroupCoordinator.PlayGroupAsync(EnforceGroupSetting);
			}
			catch (Exception ex)
			{
				WriteDebug(DebugLogSourceType.Driver, ex.ToString());
			}
		}

		[NodeFunction(DisplayName = "Pause", Description = "Pause group coordinator.")]
		public void Pause()
		{
			// The null-conditional call makes Pause a no-op before OnStartAsync or after
			// OnStopAsync.
			mGroupCoordinator?.Pause();
		}

		[NodeFunction(DisplayName = "Stop", Description = "Stop group coordinator.")]
		public void SonosStop()
		{
			mGroupCoordinator?.SonosStop();
		}

		[NodeFunction(DisplayName = "Play Favourite", Description = "Play favourite on group.")]
		public async void PlayFavourite(string favouriteName)
		{
			try
			{
				if (mGroupCoordinator == null)
				{
					throw new NullReferenceException("Group coordinator is null.");
				}

				// Same pattern as Play: the favourite name is passed on unchanged together with
				// the EnforceGroupSetting callback.
				await mGroupCoordinator.PlayFavouriteGroupAsync(favouriteName, EnforceGroupSetting);
			}
			catch (Exception ex)
			{
				WriteDebug(DebugLogSourceType.Driver, ex.ToString());
			}
		}


		[NodeFunction(DisplayName = "Play Playlist", Description = "Play playlist on group.")]
		public async void PlayPlaylist(string playlistName)
		{
			try
			{
				if (mGroupCoordinator == null)
				{
					throw new NullReferenceException("Group coordinator is null.");
				}

				await mGroupCoordinator.PlayPlaylistGroupAsync(playlistName, EnforceGroupSetting);
			}
			catch (Exception ex)
			{
				WriteDebug(DebugLogSourceType.Driver, ex.ToString());
			}
		}

		[NodeFunction(DisplayName = "Next")]
		public void Next()
		{
			mGroupCoordinator?.Next();
		}

		[NodeFunction(DisplayName = "Previous")]
		public void Previous()
		{
			mGroupCoordinator?.Previous();
		}

		[NodeFunction(DisplayName = "Play station URI", Description = "Change the station by the streaming URI.")]
		public async void ChangeStationByUri(string stationName, string streamingUri)
		{
			try
			{
				if (mGroupCoordinator == null)
				{
					throw new NullReferenceException("Group coordinator is null.");
				}

				await mGroupCoordinator.ChangeStationByUriGroupAsync(stationName, streamingUri, EnforceGroupSetting);
			}
			catch (Exception ex)
			{
				WriteDebug(DebugLogSourceType.Driver, ex.ToString());
			}
		}

		[NodeFunction(DisplayName = "Play File from URL", Description = "Play file from URL.")]
		public async void PlayFileUrl(string fileUrl)
		{
			try
			{
				if (mGroupCoordinator == null)
				{
					throw new NullReferenceException("Group coordinator is null.");
				}

				await mGroupCoordinator.PlayFileUrlGroupAsync(fileUrl, EnforceGroupSetting);
			}
			catch (Exception ex)
			{
				WriteDebug(DebugLogSourceType.Driver, ex.ToString());
			}
		}

		[NodeFunction(DisplayName = "Play File (Music Library)", Description = "Play file from music folder that Sonos have access to. (Example: //COMPUTERNAME/Music/01.mp3)")]
		public async void PlayMusicLibraryFile(string address)
		{
			try
			{
				if (mGroupCoordinator == null)
				{
					throw new NullReferenceException("Group coordinator is null.");
				}

				// The address string is passed to the coordinator's group call unchanged.
				await mGroupCoordinator.PlayMusicLibraryFileGroupAsync(address, EnforceGroupSetting);
			}
			catch (Exception ex)
			{
				WriteDebug(DebugLogSourceType.Driver, ex.ToString());
			}
		}

		[NodeFunction(DisplayName = "Remember Now Playing", Category = "Alarm")]
		public void RememberNowPlaying()
		{
			// Saves only current members; speakers outside the group have their state saved by
			// EnforceGroupSetting when it detaches them.
			RememberNowPlayingSettings();
		}

		[NodeFunction(DisplayName = "Resume", Description = "It resumes now playing to what was saved with RememberNowPlaying() function. It also ungroups the group if this was saved state.", Category = "Alarm")]
		public void Resume()
        {
			ResumeGroupSettings();
        }

		[NodeFunction(DisplayName = "Get Favourites", Description = "Get favourites list.")]
		public List<Favourite> GetFavourites()
		{
			// No null check here, so it needs a coordinator chosen by OnStartAsync.
			return mGroupCoordinator.GetFavourites();
		}

		[NodeFunction(DisplayName = "Get Playlists", Description = "Get playlists.")]
		public List<Playlist> GetPlaylists()
		{
			return mGroupCoordinator.GetPlaylists();
		}

		[NodeFunction(Hidden = true)]
		public string GetImage()
		{
			// Thumbnail reads through the coordinator, so this checks its current picture; an
			// empty string means disconnected or nothing to show.
			if (mGroupCoordinator.Connected && !string.IsNullOrEmpty(Thumbnail))
            {
				// Blocks the calling thread until the driver's async image fetch finishes;
				// GetResult rethrows its exception directly rather than wrapped.
				return mGroupCoordinator.SonosDriver.GetImageAsync(Thumbnail).GetAwaiter().GetResult();
			}
			else
            {
				return "";
            }
		}
		#endregion

		#region Node events

		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();

            RoomName = Host.Name;

			// Chosen once per start; editing the Speakers setting later does not change the
			// coordinator until the node is started again.
			mGroupCoordinator = GetGroupCoordinator();

			if (mGroupCoordinator != null)
			{
				// From here the coordinator pushes changes into Sonos_SonosPropertyChanged.
				mGroupCoordinator.SonosPropertyChanged += Sonos_SonosPropertyChanged;

				mVolume = mGroupCoordinator.Volume;
				mMute = mGroupCoordinator.Mute;
				mBass = mGroupCoordinator.Bass;
				mTreble = mGroupCoordinator.Treble;
				mLoudness = mGroupCoordinator.Loudness;
				mTrackDuration = mGroupCoordinator.TrackDuration;
				mStatus = mGroupCoordinator.Status;
				mTitle = mGroupCoordinator.Title;
				mThumbnail = mGroupCoordinator.Thumbnail;
				mCurrentPosition = mGroupCoordinator.CurrentPosition;

				// Announced even when unchanged so observers receive the freshly copied values;
				// the favourites and playlists enums are not filled here.
				Host.ForcePropertyChange("Volume");
				Host.ForcePropertyChange("Mute");
				Host.ForcePropertyChange("Bass");
				Host.ForcePropertyChange("Treble");
				Host.ForcePropertyChange("Loudness");
				Host.ForcePropertyChange("TrackDuration");
				Host.ForcePropertyChange("Status");
				Host.ForcePropertyChange("Title");
				Host.ForcePropertyChange("Thumbnail");
				Host.ForcePropertyChange("CurrentPosition");
			}
		}

		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();

			if (mGroupCoordinator != null)
			{
				// Unsubscribing before dropping the reference stops the speaker from calling into
				// this stopped node; cached fields keep their last values.
				mGroupCoordinator.SonosPropertyChanged -= Sonos_SonosPropertyChanged;
				mGroupCoordinator = null;
			}
		}

		#endregion


		#region Private methods

		private List<Sonos> GetGroupSpeakers()
		{
			List<Sonos> list = new List<Sonos> ();

			// Order follows the setting's list, which makes index 0 the coordinator; unresolved
			// references are first initialised against this host.
			foreach (var item in Speakers.Speakers)
			{
				if (item.ReferencedHost == null)
				{
					item.Init(Host);
				}

				// The cast throws if a reference points at a node that is not a Sonos.
				list.Add((Sonos)item.ReferencedHost.NodeObject);
			}

			return list;
		}

		private Sonos GetGroupCoordinator()
		{
			List<Sonos> speakers = GetGroupSpeakers();
			// Example: members [A, B, C] give A; an empty list gives null and leaves the group
			// without a coordinator.
			if (speakers.Count > 0)
			{
				return speakers[0];
			}
			
			return null;
		}

		private void EnforceGroupSetting()
		{
			List<Sonos> GroupSpeakers = GetGroupSpeakers();
			// Except removes group members from all known speakers and yields each remaining one
			// once.
			IEnumerable<Sonos> SpeakersNotFromGroup = AllSpeakers.Except(GroupSpeakers);


			// Cleared first so Resume only restores speakers detached by the latest enforcement.
			ForcedRemovedSpeakers.Clear();
			foreach (var SpeakerNotFromGroup in SpeakersNotFromGroup)
			{
				bool join_remove_group = false;
				// A non-member whose transport URI contains the coordinator's Uuid is currently
				// following this coordinator and must leave it.
				if (SpeakerNotFromGroup.AvTransportData.URI != null && SpeakerNotFromGroup.AvTransportData.URI.Contains(mGroupCoordinator.Uuid))
				{
					join_remove_group = true;
				}

				if (join_remove_group == true)
				{
					// Stores the group's Status, not the speaker's own, together with its current
					// URI and metadata, before LeaveGroup changes them.
					SpeakerNotFromGroup.StatusPrevious = Status;
					SpeakerNotFromGroup.AvTransportDataPreviousURI = SpeakerNotFromGroup.AvTransportData.URI;
					SpeakerNotFromGroup.AvTransportDataPreviousMetaData = SpeakerNotFromGroup.AvTransportData.MetaData;
					ForcedRemovedSpeakers.Add(SpeakerNotFromGroup);
					SpeakerNotFromGroup.LeaveGroup();
				}
			}


			// Starts at 1 to skip the coordinator; disconnected members are skipped, and a
			// connected member whose URI lacks the coordinator's Uuid or whose status is not
			// PLAYING is sent "x-rincon:" plus that Uuid. Example: a null URI becomes "", fails
			// the Contains test and the member is pointed at the coordinator.
			for (int i = 1; i < GroupSpeakers.Count; i++)
			{
				if (GroupSpeakers[i].Connected == true)
				{
					string URI_start = "";
					if (GroupSpeakers[i].AvTransportData.URI != null)
					{
						URI_start = GroupSpeakers[i].AvTransportData.URI;
					}

					if (URI_start.Contains(mGroupCoordinator.Uuid) == false || GroupSpeakers[i].Status != "PLAYING")
					{
						GroupSpeakers[i].PlayFileUrl("x-rincon:" + mGroupCoordinator.Uuid);
					}
				}
			}
		}


		void ResumeGroupSettings()
        {
			// The fresh list from GetGroupSpeakers is extended, so the Speakers setting itself is
			// unchanged.
			List<Sonos> All_Speakers = GetGroupSpeakers();

			All_Speakers.AddRange(ForcedRemovedSpeakers);

			foreach(Sonos speaker in All_Speakers)
            {
				speaker.Resume();
			}

			// Cleared so a second Resume does not restore the detached speakers again.
			ForcedRemovedSpeakers.Clear();
		}

		void RememberNowPlayingSettings()
        {
			var GroupSpeakers = GetGroupSpeakers();

			for (int i = 0; i < GroupSpeakers.Count; i++)
			{
				// Every member, coordinator included, records the group's Status alongside its own
				// transport URI and metadata.
				GroupSpeakers[i].StatusPrevious = Status;
				GroupSpeakers[i].AvTransportDataPreviousURI = GroupSpeakers[i].AvTransportData.URI;
				GroupSpeakers[i].AvTransportDataPreviousMetaData = GroupSpeakers[i].AvTransportData.MetaData;
			}
		}

		#endregion


		#region Events

		private void Sonos_SonosPropertyChanged(object? sender, SonosPropertyChangedEventArgs e)
		{
			// Each case casts the pushed value to the field's type, so numbers must arrive as int,
			// flags as bool and text as string; unknown property names are ignored.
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
				case "Bass":
					mBass = (int)e.PropertyValue;
                    Host.ForcePropertyChange("Bass");
                    break;
				case "Treble":
					mTreble = (int)e.PropertyValue;
                    Host.ForcePropertyChange("Treble");
                    break;
				case "Loudness":
					mLoudness = (bool)e.PropertyValue;
                    Host.ForcePropertyChange("Loudness");
                    break;
				case "FavouritesEnum":
					// The enums are replaced without ForcePropertyChange, unlike the values above.
					mFavouritesEnum = (BOSEnum)e.PropertyValue;
					break;
				case "PlaylistsEnum":
					mPlaylistsEnum = (BOSEnum)e.PropertyValue;
					break;
			}
		}

		#endregion
	}
}
