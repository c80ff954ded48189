/*
 * Reports the current target as a byte alongside the full target list and a data string; the list
 * and string start empty, so missing keys give empty values rather than null.
 */
using RenriLia.Matter.Models.Structs.TargetNavigator;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Events.TargetNavigator
{
    public class TargetUpdatedEvent
    {
        [JsonProperty("currentTarget")]
        public byte CurrentTarget { get; set; }

        [JsonProperty("targetList")]
        public List<TargetInfoStruct> TargetList { get; set; } = new();

        [JsonProperty("data")]
        public string Data { get; set; } = string.Empty;
    }
}
