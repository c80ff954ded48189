/*
 * Holds a logged-out event naming the node as a 64-bit ID.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.AccountLogin;

public class LoggedOutEvent
{
    [JsonProperty("node")]
    public ulong Node { get; set; }
}
