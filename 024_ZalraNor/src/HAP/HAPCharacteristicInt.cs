/*
 * Integer counterpart of the double variant. ReferenceBase fills its bounds by truncating the
 * double settings, and also uses it as the bare default model.
 */
using Newtonsoft.Json;

namespace ZalraNor.HAP
{
    internal class HAPCharacteristicInt : HAPCharacteristic
    {
        #region Getter/Setter

        [JsonProperty(PropertyName = "minValue")]
        public int? MinValue { get; set; } = null;

        [JsonProperty(PropertyName = "maxValue")]
        public int? MaxValue { get; set; } = null;

        [JsonProperty(PropertyName = "minStep")]
        public int? MinStep { get; set; } = null;

        #endregion Getter/Setter
    }
}
