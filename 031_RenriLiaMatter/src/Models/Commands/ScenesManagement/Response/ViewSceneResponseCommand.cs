/*
 * Holds the view-scene reply, returning a stored scene's full contents.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.Structs.ScenesManagement;

namespace RenriLia.Matter.Models.Commands.ScenesManagement.Response;

public class ViewSceneResponseCommand
{
    [JsonProperty("status")]
    public GlobalStatusCode Status { get; set; }

    [JsonProperty("groupID")]
    public ushort GroupID { get; set; }

    [JsonProperty("sceneID")]
    public byte SceneID { get; set; }

    [JsonProperty("transitionTime")]
    public uint TransitionTime { get; set; }

    /// <summary>
    /// This string and the list below both start non-null, so a reply that omits sceneName or
    /// extensionFieldSetStructs leaves an empty string or empty list rather than null.
    /// </summary>
    [JsonProperty("sceneName")]
    public string SceneName { get; set; } = string.Empty;

    [JsonProperty("extensionFieldSetStructs")]
    public List<ExtensionFieldSetStruct> ExtensionFieldSetStructs { get; set; } = new();
}
