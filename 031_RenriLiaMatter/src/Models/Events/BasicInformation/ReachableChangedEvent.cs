/*
 * Holds a reachability change carrying the new reachable flag.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.BasicInformation;

public class ReachableChangedEvent
{
    [JsonProperty("reachableNewValue")]
    public bool ReachableNewValue { get; set; }
}
