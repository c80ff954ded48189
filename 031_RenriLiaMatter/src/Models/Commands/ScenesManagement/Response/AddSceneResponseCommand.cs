/*
 * Holds the add-scene reply as read by Newtonsoft.Json, where each attribute maps a camel-case
 * JSON key onto its property.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Common;

namespace RenriLia.Matter.Models.Commands.ScenesManagement.Response;

public class AddSceneResponseCommand
{
    [JsonProperty("status")]
    public GlobalStatusCode Status { get; set; }

    [JsonProperty("groupID")]
    public ushort GroupID { get; set; }

    [JsonProperty("sceneID")]
    public byte SceneID { get; set; }
}
