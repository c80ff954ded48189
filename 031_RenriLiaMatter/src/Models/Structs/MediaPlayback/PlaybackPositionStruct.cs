/*
 * Holds a media playback position and the raw timestamp of its last update, built from a JObject
 * by the inherited ParseAttributes. SetAttribute turns each incoming value into its property by
 * AttributeId. Each setter also raises change notices for the properties derived from it, so the
 * displayed time and summary stay current.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.MediaPlayback
{
    [Serializable]
    public class PlaybackPositionStruct : StructBase
    {
        public PlaybackPositionStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public PlaybackPositionStruct() { }

        public PlaybackPositionStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override string Summary => $"Position {Position}";

        /// <summary>
        /// Members take implicit values UpdatedAt = 0 and Position = 1, which are the ids
        /// SetAttribute switches on; reordering them changes which value lands in which property.
        /// </summary>
        enum AttributeId
        {
            UpdatedAt,
            Position
        }

        private ulong _updatedAt;
        [JsonProperty("updatedAt")]
        [NodeSetting(ReadOnly = true, Hidden = true), Browsable(false)]
        public ulong UpdatedAtRaw { get => _updatedAt; set { _updatedAt = value; OnPropertyChanged(nameof(UpdatedAt)); OnPropertyChanged(nameof(UpdatedAtRaw)); } }

        /// <summary>
        /// Recomputed from UpdatedAtRaw on every read; the ?. keeps a null helper result as null
        /// instead of converting it to local time.
        /// </summary>
        [NodeSetting(DisplayName = "Updated At", ReadOnly = true)]
        public DateTime? UpdatedAt => MatterTimestampHelper.FromEpochMicroseconds(UpdatedAtRaw)?.ToLocalTime();

        private ulong? _position;
        [JsonProperty("position")]
        [NodeSetting(DisplayName = "Position")]
        public ulong? Position { get => _position; set { _position = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Position)); } }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.UpdatedAt:
                    // Convert.ToUInt64 turns a null value into 0 and throws OverflowException for
                    // a negative number.
                    UpdatedAtRaw = Convert.ToUInt64(value);
                    break;
                case AttributeId.Position:
                    // A null JSON value stays null, since the position is then unknown.
                    Position = value == null ? (ulong?)null : Convert.ToUInt64(value);
                    break;
            }
        }
    }
}
