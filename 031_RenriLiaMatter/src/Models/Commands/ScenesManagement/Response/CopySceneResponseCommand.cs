/*
 * Holds the copy-scene reply, whose JSON keys groupIdentifierFrom and sceneIdentifierFrom carry
 * the group and scene it was copied from, alongside a status.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Common;

namespace RenriLia.Matter.Models.Commands.ScenesManagement.Response;

public class CopySceneResponseCommand
{
    [JsonProperty("status")]
    public GlobalStatusCode Status { get; set; }

    [JsonProperty("groupIdentifierFrom")]
    public ushort GroupIdentifierFrom { get; set; }

    [JsonProperty("sceneIdentifierFrom")]
    public byte SceneIdentifierFrom { get; set; }
}
