/*
 * Carries the arguments for adding a scene: group and scene identifiers, a transition time, a name
 * and a list of extension field sets, all set in one constructor call.
 */
using RenriLia.Matter.Models.Structs.ScenesManagement;

namespace RenriLia.Matter.Models.Commands.ScenesManagement.Request;

public class AddSceneCommand
{
    public AddSceneCommand(ushort groupId, byte sceneId, uint transitionTime, string sceneName, List<ExtensionFieldSetStruct> extensionFieldSetStructs)
    {
        GroupID = groupId;
        SceneID = sceneId;
        TransitionTime = transitionTime;
        SceneName = sceneName;
        ExtensionFieldSetStructs = extensionFieldSetStructs;
    }

    public ushort GroupID { get; set; }
    public byte SceneID { get; set; }
    public uint TransitionTime { get; set; }
    public string SceneName { get; set; } = null!;
    /// <summary>
    /// The constructor stores the caller's list reference as given, so later changes to that list
    /// show up here.
    /// </summary>
    public List<ExtensionFieldSetStruct> ExtensionFieldSetStructs { get; set; } = null!;
}
