/*
 * Holds an action state change: the action ID, invoke ID and new state, each read from a
 * camel-case JSON key.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.Actions;

namespace RenriLia.Matter.Models.Events.Actions;

public class StateChangedEvent
{
    [JsonProperty("actionID")]
    public ushort ActionID { get; set; }

    [JsonProperty("invokeID")]
    public uint InvokeID { get; set; }

    [JsonProperty("newState")]
    public ActionStateEnum NewState { get; set; }
}
