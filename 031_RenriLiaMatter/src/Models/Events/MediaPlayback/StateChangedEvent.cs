/*
 * One playback state-change event. It carries the new state together with start time, duration,
 * sampled position, speed and seek range, so a handler can rebuild the player's status from this
 * single message.
 */
using RenriLia.Matter.Models.Enums.GeneralDiagnostics;
using RenriLia.Matter.Models.Enums.MediaPlayback;
using RenriLia.Matter.Models.Structs.MediaPlayback;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.MediaPlayback
{
    public class StateChangedEvent
    {
        [JsonProperty("currentState")]
        public PlaybackStateEnum CurrentState { get; set; }

        [JsonProperty("startTime")]
        public ulong StartTime { get; set; }

        [JsonProperty("duration")]
        public ulong Duration { get; set; }

        [JsonProperty("sampledPosition")]
        public PlaybackPositionStruct SampledPosition { get; set; }

        [JsonProperty("playbackSpeed")]
        public float PlaybackSpeed { get; set; }

        [JsonProperty("seekRangeEnd")]
        public ulong SeekRangeEnd { get; set; }

        [JsonProperty("seekRangeStart")]
        public ulong SeekRangeStart { get; set; }

        /// <summary>
        /// Starts as an empty string so an omitted "data" key never leaves it null, unlike
        /// SampledPosition, which has no initializer.
        /// </summary>
        [JsonProperty("data")]
        public string Data { get; set; } = string.Empty;

        [JsonProperty("audioAdvanceUnmuted")]
        public bool AudioAdvanceUnmuted { get; set; }
    }
}
