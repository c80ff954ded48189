/*
 * Two time-synchronisation events: whether a DST offset is active, and a time-zone status made of
 * an integer offset and a name that defaults to empty.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.TimeSync
{
    public class DSTStatusEvent
    {
        [JsonProperty("dSTOffsetActive")]
        public bool DSTOffsetActive { get; set; }
    }

    public class TimeZoneStatusEvent
    {
        [JsonProperty("offset")]
        public int Offset { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; } = string.Empty;
    }
}
