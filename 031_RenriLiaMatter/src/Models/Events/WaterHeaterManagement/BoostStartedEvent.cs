/*
 * Wraps the boost information reported when a water-heater boost starts, under the "boostInfo"
 * key.
 */
using RenriLia.Matter.Models.Structs.WaterHeaterManagement;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.WaterHeaterManagement
{
    public class BoostStartedEvent
    {
        [JsonProperty("boostInfo")]
        public WaterHeaterBoostInfoStruct BoostInfo { get; set; }
    }
}
