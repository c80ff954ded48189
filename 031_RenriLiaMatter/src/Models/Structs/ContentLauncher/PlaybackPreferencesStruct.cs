/*
 * Carries an optional playback position, an optional text track and a list of audio track
 * preferences. The JObject constructor prepares an empty audio list and then calls the base
 * class's ParseAttributes. SetAttribute converts id 0 to ulong, builds id 1 as a
 * TrackPreferenceStruct and rebuilds id 2 as a fresh list.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentLauncher;

[Serializable]
public class PlaybackPreferencesStruct : StructBase
{
    private ulong? _playbackPosition;
    private TrackPreferenceStruct? _textTrack;
    private List<TrackPreferenceStruct>? _audioTracks;

    public PlaybackPreferencesStruct(JObject jObject)
    {
        // Only this constructor starts AudioTracks as an empty list. After the parameterless
        // constructor it stays null until set.
        AudioTracks = new List<TrackPreferenceStruct>();

        ParseAttributes(jObject);
    }

    public PlaybackPreferencesStruct()
    {
    }

    public PlaybackPreferencesStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    [NodeSetting(DisplayName = "Playback Position", ReadOnly = true)]
    public ulong? PlaybackPosition
    {
        get => _playbackPosition;
        set
        {
            _playbackPosition = value;
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Text Track")]
    public TrackPreferenceStruct? TextTrack
    {
        get => _textTrack;
        set
        {
            _textTrack = value;
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Audio Tracks")]
    public List<TrackPreferenceStruct>? AudioTracks
    {
        get => _audioTracks;
        set
        {
            _audioTracks = value;
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        var attrId = (AttributeId)attributeId;
        switch (attrId)
        {
            case AttributeId.PlaybackPosition:
                // The property is nullable, but Convert.ToUInt64 maps null to 0, so this path
                // always stores a number.
                PlaybackPosition = Convert.ToUInt64(value);
                break;
            case AttributeId.TextTrack:
                // A null value clears the text track, and a value that is not a JObject throws
                // InvalidCastException.
                TextTrack = value != null ? new TrackPreferenceStruct((JObject) value) : null;
                break;
            case AttributeId.AudioTracks:
                // Unlike the other list-building structs here, this starts a new list each time,
                // so a repeated attribute replaces earlier tracks instead of adding to them. A
                // null array leaves it empty.
                AudioTracks = new List<TrackPreferenceStruct>();
                foreach (var param in (JArray?)value ?? new JArray())
                {
                    var parameter = new TrackPreferenceStruct((JObject) param);
                    AudioTracks.Add(parameter);
                }
                break;
        }
    }

    private enum AttributeId
    {
        PlaybackPosition = 0x0,
        TextTrack = 0x1,
        AudioTracks = 0x2
    }
}
