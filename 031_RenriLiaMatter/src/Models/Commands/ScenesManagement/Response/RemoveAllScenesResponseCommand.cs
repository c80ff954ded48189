/*
 * Holds the remove-all-scenes reply: a status and the group it applies to, each mapped from a JSON
 * key.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Common;

namespace RenriLia.Matter.Models.Commands.ScenesManagement.Response;

public class RemoveAllScenesResponseCommand
{
    [JsonProperty("status")]
    public GlobalStatusCode Status { get; set; }

    [JsonProperty("groupID")]
    public ushort GroupID { get; set; }
}
