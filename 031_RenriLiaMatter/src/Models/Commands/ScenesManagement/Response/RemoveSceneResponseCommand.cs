/*
 * Holds the remove-scene reply: a status plus the group and scene identifiers, each mapped from a
 * named JSON key.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Common;

namespace RenriLia.Matter.Models.Commands.ScenesManagement.Response;

public class RemoveSceneResponseCommand
{
    [JsonProperty("status")]
    public GlobalStatusCode Status { get; set; }

    [JsonProperty("groupID")]
    public ushort GroupID { get; set; }

    [JsonProperty("sceneID")]
    public byte SceneID { get; set; }
}
