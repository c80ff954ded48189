/*
 * JSON model of one characteristic. Every field except iid is nullable and starts null, so one
 * class can carry a full description, a bare value, or an aid/iid/status reply, as ReferenceBase
 * builds them. Subclasses add typed range fields.
 */
using Newtonsoft.Json;

namespace ZalraNor.HAP
{
    public class HAPCharacteristic
    {
        #region Getter/Setter

        [JsonProperty(PropertyName = "iid")]
        public uint Iid { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; } = null;

        [JsonProperty(PropertyName = "perms")]
        public string[] Permissions { get; set; } = null;

        [JsonProperty(PropertyName = "format")]
        public string Format { get; set; } = null;

        /// <summary>
        /// Typed as object so that it can hold whatever ReferenceBase.GetValue returns, whatever
        /// the format.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public object Value { get; set; } = null;

        [JsonProperty(PropertyName = "ev")]
        public bool? EventNotifications { get; set; } = null;

        [JsonProperty(PropertyName = "aid")]
        public uint? Aid { get; set; } = null;

        [JsonProperty(PropertyName = "status")]
        public int? Status { get; set; } = null;

        [JsonProperty(PropertyName = "r")]
        public bool? R { get; set; } = null;

        #endregion Getter/Setter
    }
}
