/*
 * Holds an action-failure event: the action and invoke IDs, the state it moved to and an error
 * enum, each mapped from JSON.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.Actions;

namespace RenriLia.Matter.Models.Events.Actions;

public class ActionFailedEvent
{
    [JsonProperty("actionID")]
    public ushort ActionID { get; set; }

    [JsonProperty("invokeID")]
    public uint InvokeID { get; set; }

    [JsonProperty("newState")]
    public ActionStateEnum NewState { get; set; }

    [JsonProperty("error")]
    public ActionErrorEnum Error { get; set; }
}
