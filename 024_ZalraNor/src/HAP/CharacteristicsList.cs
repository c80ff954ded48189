/*
 * Wraps a list of characteristics under the characteristics key, with an optional pid that stays
 * null unless it is set. The list starts empty.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ZalraNor.HAP
{
    public class CharacteristicsList
    {
        #region Getter/Setter

        [JsonProperty(PropertyName = "characteristics")]
        public List<HAPCharacteristic> Characteristics { get; set; }
        [JsonProperty(PropertyName = "pid")]
        public ulong? PID { get; set; } = null;

        #endregion Getter/Setter

        public CharacteristicsList()
        {
            Characteristics = new List<HAPCharacteristic>();
        }
    }
}
