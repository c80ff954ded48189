/*
 * Holds a boolean state change, read from the stateValue key into StateChange.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.BooleanState;

public class StateChangeEvent
{
    [JsonProperty("stateValue")]
    public bool StateChange { get; set; }
}
