/*
 * Classes that map a current-channel JSON message through Newtonsoft.Json. CurrentChannel holds
 * the message id and type and carries a Channel as its payload, and Channel in turn nests a
 * DualChannel. Each property is bound by its JsonProperty key, so C# names may differ from the
 * wire keys, as isHEVCChannel binding to IsHevcChannel shows. Every class is also marked
 * Serializable.
 */
using System;

using Newtonsoft.Json;

namespace RenriLia.LGTV.Driver.Json.JsonChannel
{
    [Serializable]
    public class CurrentChannel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "payload")]
        public Channel Payload { get; set; }
    }

    [Serializable]
    public class DualChannel
    {
        /// <summary>
        /// These properties are typed object, so Newtonsoft.Json accepts whatever JSON value
        /// arrives, whether number, string or null, without a type conversion failing.
        /// </summary>
        [JsonProperty(PropertyName = "dualChannelId")]
        public object DualChannelId { get; set; }

        [JsonProperty(PropertyName = "dualChannelTypeId")]
        public object DualChannelTypeId { get; set; }

        [JsonProperty(PropertyName = "dualChannelTypeName")]
        public object DualChannelTypeName { get; set; }

        [JsonProperty(PropertyName = "dualChannelNumber")]
        public object DualChannelNumber { get; set; }
    }

    [Serializable]
    public class Channel
    {
        [JsonProperty(PropertyName = "returnValue")]
        public bool ReturnValue { get; set; }

        [JsonProperty(PropertyName = "channelId")]
        public string ChannelId { get; set; }

        [JsonProperty(PropertyName = "signalChannelId")]
        public string SignalChannelId { get; set; }

        /// <summary>
        /// Non-nullable int property: a JSON null here makes Newtonsoft.Json throw during
        /// deserialization, while a missing key leaves the default 0; the bool properties below
        /// behave the same way.
        /// </summary>
        [JsonProperty(PropertyName = "channelModeId")]
        public int ChannelModeId { get; set; }

        [JsonProperty(PropertyName = "channelModeName")]
        public string ChannelModeName { get; set; }

        [JsonProperty(PropertyName = "channelTypeId")]
        public int ChannelTypeId { get; set; }

        [JsonProperty(PropertyName = "channelTypeName")]
        public string ChannelTypeName { get; set; }

        /// <summary>
        /// Kept as a string, unlike the int PhysicalNumber, so any text form of the number passes
        /// through unconverted.
        /// </summary>
        [JsonProperty(PropertyName = "channelNumber")]
        public string ChannelNumber { get; set; }

        [JsonProperty(PropertyName = "channelName")]
        public string ChannelName { get; set; }

        [JsonProperty(PropertyName = "physicalNumber")]
        public int PhysicalNumber { get; set; }

        [JsonProperty(PropertyName = "isSkipped")]
        public bool IsSkipped { get; set; }

        [JsonProperty(PropertyName = "isLocked")]
        public bool IsLocked { get; set; }

        [JsonProperty(PropertyName = "isDescrambled")]
        public bool IsDescrambled { get; set; }

        [JsonProperty(PropertyName = "isScrambled")]
        public bool IsScrambled { get; set; }

        [JsonProperty(PropertyName = "isFineTuned")]
        public bool IsFineTuned { get; set; }

        [JsonProperty(PropertyName = "isInvisible")]
        public bool IsInvisible { get; set; }

        [JsonProperty(PropertyName = "isHEVCChannel")]
        public bool IsHevcChannel { get; set; }

        /// <summary>
        /// Untyped like the DualChannel fields, so a nested JSON object here arrives as a
        /// Newtonsoft.Json token instead of a typed class.
        /// </summary>
        [JsonProperty(PropertyName = "favoriteGroup")]
        public object FavoriteGroup { get; set; }

        [JsonProperty(PropertyName = "hybridtvType")]
        public object HybridtvType { get; set; }

        [JsonProperty(PropertyName = "dualChannel")]
        public DualChannel DualChannel { get; set; }
    }
}
