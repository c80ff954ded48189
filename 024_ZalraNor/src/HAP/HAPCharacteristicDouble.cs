/*
 * Adds double-typed minValue, maxValue and minStep to a characteristic. ReferenceBase picks it
 * when IsDouble is true and leaves unsupported bounds null.
 */
using Newtonsoft.Json;

namespace ZalraNor.HAP
{
    internal class HAPCharacteristicDouble : HAPCharacteristic
    {
        #region Getter/Setter

        [JsonProperty(PropertyName = "minValue")]
        public double? MinValue { get; set; } = null;

        [JsonProperty(PropertyName = "maxValue")]
        public double? MaxValue { get; set; } = null;

        [JsonProperty(PropertyName = "minStep")]
        public double? MinStep { get; set; } = null;

        #endregion Getter/Setter
    }
}
