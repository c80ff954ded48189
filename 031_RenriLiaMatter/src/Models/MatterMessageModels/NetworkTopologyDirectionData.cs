/*
 * Signal data for one direction of a link: a nullable lqi as a byte, a nullable rssi as an int,
 * and a strength label defaulting to empty.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class NetworkTopologyDirectionData
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "lqi")]
        public byte? Lqi { get; set; }

        [JsonProperty(PropertyName = "rssi")]
        public int? Rssi { get; set; }

        [JsonProperty(PropertyName = "strength")]
        public string Strength { get; set; } = string.Empty;

        #endregion
    }

    #endregion
}
