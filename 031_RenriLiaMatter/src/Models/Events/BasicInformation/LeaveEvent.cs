/*
 * Holds a leave event carrying a one-byte fabric index.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.BasicInformation;

public class LeaveEvent
{
    [JsonProperty("fabricIndex")]
    public byte FabricIndex { get; set; }
}
