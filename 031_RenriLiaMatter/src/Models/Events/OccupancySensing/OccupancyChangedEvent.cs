/*
 * Carries the occupancy bitmap reported when occupancy changes, read from the "occupancy" key.
 */
using RenriLia.Matter.Models.Bitmaps.OccupancySensing;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.OccupancySensing
{
    public class OccupancyChangedEvent
    {
        [JsonProperty("occupancy")]
        public OccupancyBitmap Occupancy { get; set; }
    }
}
