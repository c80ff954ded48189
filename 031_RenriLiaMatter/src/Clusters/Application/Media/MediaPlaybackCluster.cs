using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.MediaPlayback.Request;
using RenriLia.Matter.Models.Commands.MediaPlayback.Response;
using RenriLia.Matter.Models.Enums.MediaPlayback;
using RenriLia.Matter.Models.Events.MediaPlayback;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.MediaPlayback;

namespace RenriLia.Matter.Clusters.Application.Media
{
    /// <summary>Support for controlling playback on a media player.</summary>
    [Serializable]
    public class MediaPlaybackCluster : ClusterBase
    {
        #region Interactive attributes

        #region CurrentState

        /// <summary>Indicates the current playback state of the media player.</summary>
        [NodeValue(DisplayName = "Current State", ReadOnly = true)]
        public BOSEnum CurrentState
        {
            get => currentState;
            set
            {
                currentState = value;
                OnPropertyChanged(nameof(CurrentState));
            }
        }

        /// <summary>
        /// Built on PlaybackStateEnum so the Mode number set in SetAttributeCore maps onto a named
        /// state; the object stays the same and only its Mode changes.
        /// </summary>
        private BOSEnum currentState = new BOSEnum(typeof(PlaybackStateEnum));

        #endregion

        #region StartTime

        /// <summary>
        /// Raw microseconds since the epoch as received; null means the start time is unknown and
        /// leaves StartTime null as well.
        /// </summary>
        private ulong? startTimeRaw;

        /// <summary>
        /// Private so only SetAttributeCore writes the raw value; the readable form is exposed
        /// through StartTime.
        /// </summary>
        private ulong? StartTimeRaw
        {
            get => startTimeRaw;
            set
            {
                startTimeRaw = value;
                // StartTime is computed from StartTimeRaw, so both names are raised here; without
                // the StartTime notice, a bound view would keep showing the old date.
                OnPropertyChanged(nameof(StartTime));
                OnPropertyChanged(nameof(StartTimeRaw));
            }
        }

        /// <summary>
        /// Represents the start time in UTC of any media. This attribute MAY be null, which means the start time is not known.
        /// </summary>
        [NodeValue(DisplayName = "Start Time", ReadOnly = true)]
        public DateTime? StartTime => MatterTimestampHelper.FromEpochMicroseconds(StartTimeRaw)?.ToLocalTime();

        #endregion

        #region Duration

        /// <summary>
        /// Represents the duration of the media in milliseconds. The duration attribute, represents the
        /// total length of the media from start to finish, therefore the SeekRangeStart and
        /// SeekRangeEnd attributes are able to represent the seekable range with respect to the
        /// total duration of the media. This attribute MAY be null, the duration is not known.
        /// </summary>
        [NodeValue(DisplayName = "Duration", ReadOnly = true, Template = nameof(NodePropertyTemplateEnum.Millisecond))]
        public ulong? Duration
        {
            get => duration;
            set
            {
                duration = value;
                OnPropertyChanged(nameof(Duration));
            }
        }

        private ulong? duration;

        #endregion

        #region SampledPosition

        /// <summary>
        /// Represents the position of the media expected at the current system time. The SampledPosition
        /// represented the position of media at the time it was fulfilled by the Node. This
        /// attribute may be null to represent an unknown position.
        /// </summary>
        [NodeSetting(DisplayName = "Sampled Position", ReadOnly = true)]
        public PlaybackPositionStruct SampledPosition
        {
            get => sampledPosition;
            set
            {
                sampledPosition = value;
                OnPropertyChanged(nameof(SampledPosition));
            }
        }

        private PlaybackPositionStruct sampledPosition;

        #endregion

        #region PlaybackSpeed

        /// <summary>
        /// Represents the speed at which media is playing (forwards or backwards) on the player. For example, when playing normally,
        /// this attribute should be 1.0. When seeking at double speed forward, the attribute should be 2.0 and when seeking at double speed
        /// backward, it should be -2.0. When Pausing, this attribute should be set to 0.0
        /// </summary>
        [NodeValue(DisplayName = "Playback Speed", ReadOnly = true, Template = nameof(NodePropertyTemplateEnum.Label))]
        public float PlaybackSpeed
        {
            get => playbackSpeed;
            set
            {
                playbackSpeed = value;
                OnPropertyChanged(nameof(PlaybackSpeed));
            }
        }

        private float playbackSpeed;

        #endregion

        #region SeekRangeEnd

        /// <summary>
        /// Represents the position in milliseconds that makes up the end of the current seeking range represented as the absolute
        /// difference from the Start Time attribute of the media. The seekable range is computed by subtracting the SeekRangeStart
        /// attribute from the SeekRangeEnd attribute. This attribute may be null if no seek range is available.
        /// </summary>
        [NodeValue(DisplayName = "Seek Range End", ReadOnly = true, Template = nameof(NodePropertyTemplateEnum.Millisecond))]
        public ulong? SeekRangeEnd
        {
            get => seekRangeEnd;
            set
            {
                seekRangeEnd = value;
                OnPropertyChanged(nameof(SeekRangeEnd));
            }
        }

        private ulong? seekRangeEnd;
        #endregion

        #region SeekRangeStart

        /// <summary>
        /// Represents the beginning of the current seeking range in milliseconds represented as the absolute difference from the Start
        /// Time attribute of the media. The seekable range is computed by subtracting the SeekRangeStart attribute from the
        /// SeekRangeEnd attribute. This attribute may be null if no seek range is available.
        /// </summary>
        [NodeValue(DisplayName = "Seek Range Start", ReadOnly = true, Template = nameof(NodePropertyTemplateEnum.Millisecond))]
        public ulong? SeekRangeStart
        {
            get => seekRangeStart;
            set
            {
                seekRangeStart = value;
                OnPropertyChanged(nameof(SeekRangeStart));
            }
        }

        private ulong? seekRangeStart;
        #endregion

        #region ActiveAudioTrack

        /// <summary>
        /// Represents the audio track that is currently active for playback on the player, with the following fields:
        ///     Id:     this field shall indicate the identified of the track that is active.
        ///     Text:   this field may be null to represent that there is no language track text field indicated.
        ///     Language:   This field shall contain a language from the SpokenLanguage enum that represents the spoken language used in the track.
        /// This attribute may be null if there is no track that is currently active or if there is no track at all.
        /// </summary>
        [NodeSetting(DisplayName = "Active Audio Track", ReadOnly = true)]
        public TrackStruct ActiveAudioTrack
        {
            get => activeAudioTrack;
            set
            {
                activeAudioTrack = value;
                OnPropertyChanged(nameof(ActiveAudioTrack));
            }
        }

        private TrackStruct activeAudioTrack;
        #endregion

        #region AvailableAudioTracks

        /// <summary>
        /// Represents the available audio tracks associated with the media item currently being played. Each item in this attribute specifies the
        /// two-character ISO 639-1 language code
        /// </summary>
        [NodeSetting(DisplayName = "Available Audio Tracks", ReadOnly = true)]
        public List<TrackStruct> AvailableAudioTracks
        {
            get => availableAudioTracks;
            set
            {
                availableAudioTracks = value;
                OnPropertyChanged(nameof(AvailableAudioTracks));
            }
        }

        private List<TrackStruct> availableAudioTracks;
        #endregion
        
        #region ActiveTextTrack

        /// <summary>
        /// Represents the text track that is currently active for playback on the player, with the following fields:
        ///     Id:     This field shall indicate the identified of the track that is active.
        ///     Text:   This field may be null to represent that there is no language track text field indicated.
        ///     Language:   This field shall contain a language from the SpokenLanguage enum that represents the spoken language used in the track.
        /// </summary>
        [NodeSetting(DisplayName = "Active Text Track", ReadOnly = true)]
        public TrackStruct ActiveTextTrack
        {
            get => activeTextTrack;
            set
            {
                activeTextTrack = value;
                OnPropertyChanged(nameof(ActiveTextTrack));

            }
        }

        private TrackStruct activeTextTrack;
        #endregion

        #region AvailableTextTracks

        /// <summary>
        /// This attribute represents the available text tracks associated with the media item currently being played. Each item in this attribute
        /// specifies the two-character ISO 639-1 language code
        /// </summary>
        [NodeSetting(DisplayName = "Available Text Tracks", ReadOnly = true)]
        public List<TrackStruct> AvailableTextTracks
        {
            get => availableTextTracks;
            set
            {
                availableTextTracks = value;
                OnPropertyChanged(nameof(AvailableTextTracks));
            }
        }

        private List<TrackStruct> availableTextTracks;

        #endregion

        #endregion


        /// <summary>
        /// Member order gives the numeric attribute IDs: CurrentState is 0, StartTime 1, and so on
        /// up to AvailableTextTracks at 10. Inserting or reordering members shifts every ID after
        /// that point.
        /// </summary>
        private enum AttributeId
        {
            CurrentState,
            StartTime,
            Duration,
            SampledPosition,
            PlaybackSpeed,
            SeekRangeEnd,
            SeekRangeStart,
            ActiveAudioTrack,
            AvailableAudioTracks,
            ActiveTextTrack,
            AvailableTextTracks
        }

        /// <summary>
        /// StateChanged is event ID 0 through its position, so its place must stay first.
        /// </summary>
        private enum EventId
        {
            StateChanged
        }

        /// <summary>
        /// Bit values must match the device's FeatureMap bits. For example, a FeatureMap of 5 reads
        /// as Advanced Seek plus Text Tracks.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Advanced Seek")]
            AS = 1,
            [Description("Variable Speed")]
            VS = 2,
            [Description("Text Tracks")]
            TT = 4,
            [Description("Audio Tracks")]
            AT = 8,
            [Description("Audio Advance")]
            AA = 16
        }

        /// <summary>
        /// FeatureMap is reinterpreted bit for bit; a bit with no member here is kept in the value
        /// but has no description in FeaturesString.
        /// </summary>
        private Features SupportedFeatures => (Features)(int)FeatureMap;

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        /// <summary>
        /// String representing the device features supported by the cluster.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;
        
        public MediaPlaybackCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.MediaPlayback, "Media Playback", attributeValueObjects)
        {
        }
        
        public MediaPlaybackCluster() { }
        

        #region Commands

        /// <summary>
        /// Play
        /// </summary>
        [NodeFunction(DisplayName = "Play")]
        public void Play()
        {
            SendDeviceCommand(nameof(Play));
        }

        /// <summary>
        /// Pause
        /// </summary>
        [NodeFunction(DisplayName = "Pause")]
        public void Pause()
        {
            SendDeviceCommand(nameof(Pause));
        }

        /// <summary>
        /// Stop
        /// </summary>
        [NodeFunction(DisplayName = "Stop")]
        public void Stop()
        {
            SendDeviceCommand(nameof(Stop));
        }

        /// <summary>
        /// StartOver
        /// </summary>
        [NodeFunction(DisplayName = "Start Over")]
        public void StartOver()
        {
            SendDeviceCommand(nameof(StartOver));
        }

        /// <summary>
        /// Previous
        /// </summary>
        [NodeFunction(DisplayName = "Previous")]
        public void Previous()
        {
            SendDeviceCommand(nameof(Previous));
        }

        /// <summary>
        /// Next
        /// </summary>
        [NodeFunction(DisplayName = "Next")]
        public void Next()
        {
            SendDeviceCommand(nameof(Next));
        }

        /// <summary>
        /// Rewind
        /// </summary>
        [NodeFunction(DisplayName = "Rewind")]
        public void Rewind(bool audioAdvanceUnmuted)
        {
            var payload = new RewindCommand(audioAdvanceUnmuted);
            SendDeviceCommand(nameof(Rewind), payload);
        }

        /// <summary>
        /// FastForward
        /// </summary>
        [NodeFunction(DisplayName = "Fast Forward")]
        public void FastForward(bool audioAdvanceUnmuted)
        {
            var payload = new FastForwardCommand(audioAdvanceUnmuted);
            SendDeviceCommand(nameof(FastForward), payload);
        }

        /// <summary>
        /// SkipForward
        /// </summary>
        [NodeFunction(DisplayName = "Skip Forward")]
        public void SkipForward(ulong deltaPositionSeconds)
        {
            // The UI takes seconds while the command carries milliseconds, so 30 becomes 30000.
            // The multiply is unchecked ulong arithmetic, so a huge input wraps silently instead
            // of throwing.
            var payload = new SkipForwardCommand(deltaPositionSeconds * 1000);
            SendDeviceCommand(nameof(SkipForward), payload);
        }

        /// <summary>
        /// SkipBackward
        /// </summary>
        [NodeFunction(DisplayName = "Skip Backward")]
        public void SkipBackward(ulong deltaPositionSeconds)
        {
            // Same seconds-to-milliseconds scaling as SkipForward: 15 becomes 15000.
            var payload = new SkipBackwardCommand(deltaPositionSeconds * 1000);
            SendDeviceCommand(nameof(SkipBackward), payload);
        }

        /// <summary>
        /// Seek
        /// </summary>
        [NodeFunction(DisplayName = "Seek")]
        public void Seek(ulong positionSeconds)
        {
            // The position is absolute from the media start, in milliseconds: 90 seconds is sent
            // as 90000.
            var payload = new SeekCommand(positionSeconds * 1000);
            SendDeviceCommand(nameof(Seek), payload);
        }

        /// <summary>
        /// ActivateAudioTrack
        /// </summary>
        [NodeFunction(DisplayName = "Activate Audio Track")]
        public void ActivateAudioTrack(string trackId, byte? audioOutputIndex)
        {
            var payload = new ActivateAudioTrackCommand(trackId, audioOutputIndex);
            SendDeviceCommand(nameof(ActivateAudioTrack), payload);
        }

        /// <summary>
        /// ActivateTextTrack
        /// </summary>
        [NodeFunction(DisplayName = "Activate Text Track")]
        public void ActivateTextTrack(string trackId)
        {
            // The payload type is ActiveTextTrackCommand while the command name sent is
            // ActivateTextTrack; the name comes from nameof on this method.
            var payload = new ActiveTextTrackCommand(trackId);
            SendDeviceCommand(nameof(ActivateTextTrack), payload);
        }

        /// <summary>
        /// DeactivateTextTrack
        /// Deactivates any open TextTrack if one is active.
        /// </summary>
        [NodeFunction(DisplayName = "Deactivate Text Track")]
        public void DeactivateTextTrack()
        {
            SendDeviceCommand(nameof(DeactivateTextTrack));
        }

        #endregion

        /// <summary>
        /// Lists the command names whose success results are handled; the member name is compared
        /// with the command_name argument of the original request.
        /// </summary>
        private enum RespondableCommand
        {
            Playback,
            Play,
            Pause,
            Stop,
            StartOver,
            Previous,
            Next,
            Rewind,
            FastForward,
            SkipForward,
            SkipBackward,
            Seek
        }

        /// <inheritdoc cref="ClusterBase.HandleSuccessResponse"/>
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, BOSCommon.Drivers.Matter.CommandMessage requestedCommand)
        {
            // The request that produced this response carries the name it was sent under, which
            // selects the handler.
            var commandName = requestedCommand.GetArgument<string>("command_name");

            switch (commandName)
            {
                case nameof(RespondableCommand.Playback):
                case nameof(RespondableCommand.Play):
                case nameof(RespondableCommand.Pause):
                case nameof(RespondableCommand.Stop):
                case nameof(RespondableCommand.StartOver):
                case nameof(RespondableCommand.Previous):
                case nameof(RespondableCommand.Next):
                case nameof(RespondableCommand.Rewind):
                case nameof(RespondableCommand.FastForward):
                case nameof(RespondableCommand.SkipForward):
                case nameof(RespondableCommand.SkipBackward):
                case nameof(RespondableCommand.Seek):
                    // The result is parsed but not stored, so a response in the wrong shape still
                    // fails here with the parse error.
                    var result = successMessage.Result.To<PlaybackResponseCommand>();
                    break;
                default:
                    // Any command not listed in RespondableCommand that returns a result ends up
                    // here.
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        /// <inheritdoc cref="ClusterBase.HandleEvent" />
        public override void HandleEvent(uint eventId, JToken data)
        {
            switch (eventId)
            {
                case (uint)EventId.StateChanged:
                    // Parsing the payload still surfaces a malformed event; nothing else happens
                    // with it, and attribute reports carry the state.
                    var stateChangedEvent = data.To<StateChangedEvent>();
                    break;
                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        /// <inheritdoc cref="ClusterBase.SetAttributeCore" />
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // The cast never fails; an ID outside the enum falls to the default branch and throws.
            var attributeEnumValue = (AttributeId)attributeId;

            switch (attributeEnumValue)
            {
                case AttributeId.CurrentState:
                    // Mode is changed in place on the existing BOSEnum, so the setter's change
                    // notice never fires and has to be raised explicitly.
                    CurrentState.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(CurrentState));
                    break;
                case AttributeId.StartTime:
                    // A null report clears the value instead of throwing; Convert would turn null
                    // into 0, which is a real timestamp.
                    StartTimeRaw = value == null ? null : Convert.ToUInt64(value);
                    break;
                case AttributeId.Duration:
                    Duration = value == null ? null : Convert.ToUInt64(value);
                    break;
                case AttributeId.SampledPosition:
                    SampledPosition = value == null ? null : new PlaybackPositionStruct((JObject)value);
                    break;
                case AttributeId.PlaybackSpeed:
                    // PlaybackSpeed is not nullable, and Convert.ToSingle turns a null into 0,
                    // which reads the same as paused.
                    PlaybackSpeed = Convert.ToSingle(value);
                    break;
                case AttributeId.SeekRangeEnd:
                    SeekRangeEnd = value == null ? null : Convert.ToUInt64(value);
                    break;
                case AttributeId.SeekRangeStart:
                    SeekRangeStart = value == null ? null : Convert.ToUInt64(value);
                    break;
                case AttributeId.ActiveAudioTrack:
                    ActiveAudioTrack = value == null ? null : new TrackStruct((JObject)value);
                    break;
                case AttributeId.AvailableAudioTracks:
                    // The list is replaced before it is filled, so subscribers get the change
                    // notice while it is still empty and are not told as items are added. A null
                    // value gives an empty list.
                    AvailableAudioTracks = new List<TrackStruct>();
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        var audioTrackStruct = new TrackStruct((JObject)item);
                        AvailableAudioTracks.Add(audioTrackStruct);
                    }

                    break;
                case AttributeId.ActiveTextTrack:
                    ActiveTextTrack = value == null ? null : new TrackStruct((JObject)value);
                    break;
                case AttributeId.AvailableTextTracks:
                    AvailableTextTracks = new List<TrackStruct>();
                    // Null is treated as an empty list; every item has to be a JSON object, or the
                    // cast throws partway through the rebuild.
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        var audioTrackStruct = new TrackStruct((JObject)item);
                        AvailableTextTracks.Add(audioTrackStruct);
                    }
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
