/*
 * JSON root that holds the accessory list under the key accessories; the constructor starts it as
 * an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZalraNor.HAP
{
    public class Accessories
    {
        #region Getter/Setter

        [JsonProperty(PropertyName = "accessories")]
        public List<Accessory> AccessoriesList { get; set; }

        #endregion Getter/Setter

        public Accessories()
        {
            AccessoriesList = new List<Accessory>();
        }
    }
}
