/*
 * Holds the scene-membership reply read through Newtonsoft.Json.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Common;

namespace RenriLia.Matter.Models.Commands.ScenesManagement.Response;

public class GetSceneMembershipResponseCommand
{
    [JsonProperty("status")]
    public GlobalStatusCode Status { get; set; }

    [JsonProperty("capacity")]
    public byte Capacity { get; set; }

    [JsonProperty("groupID")]
    public ushort GroupID { get; set; }

    [JsonProperty("sceneList")]
    public List<byte> SceneList { get; set; } = new();
}
