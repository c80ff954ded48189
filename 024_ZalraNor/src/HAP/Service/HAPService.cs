/*
 * Base JSON model of a service: a type, an instance id and its characteristics, which are gathered
 * from reference objects at construction. Subclasses may add more characteristics after the base
 * constructor runs.
 */
using System.Collections.Generic;
using ZalraNor.References.Base;
using Newtonsoft.Json;

namespace ZalraNor.HAP.Service
{
    public class HAPService
    {
        #region Getter/Setter

        [JsonProperty(PropertyName = "iid")]
        public uint Iid { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "characteristics")]
        public List<HAPCharacteristic> Characteristics { get; set; }

        #endregion Getter/Setter

        public HAPService(string type, uint iid, List<ReferenceBase> references)
        {
            Type = type;
            Iid = iid;
            Characteristics = new List<HAPCharacteristic>();
            // Unset references return null and are skipped, so the list can be shorter than
            // references.
            foreach(ReferenceBase reference in references)
            {
                var characteristics = reference.GetCharacteristicData();
                if (characteristics != null)
                {
                    Characteristics.Add(characteristics);
                }
            }
        }
    }
}
