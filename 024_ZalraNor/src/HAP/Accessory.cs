/*
 * Model of one accessory, made of its aid and the services it exposes, serialized under the aid
 * and services keys. The constructor fixes the aid and starts with no services.
 */
using System.Collections.Generic;
using ZalraNor.HAP.Service;
using Newtonsoft.Json;

namespace ZalraNor.HAP
{
    #region Model

    public class Accessory
    {
        #region Getter/Setter

        [JsonProperty(PropertyName = "aid")]
        public uint Aid { get; set; }

        [JsonProperty(PropertyName = "services")]
        public List<HAPService> Services { get; set; }

        #endregion Getter/Setter

        public Accessory(uint aid)
        {
            Aid = aid;

            Services = new List<HAPService>();
        }
    }

    #endregion Model
}
