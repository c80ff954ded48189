/*
 * Request model naming a scene by group ID and byte scene ID, with an unsigned 32-bit transition
 * time for recalling it.
 */
namespace RenriLia.Matter.Models.Commands.ScenesManagement.Request
{
    public class RecallSceneCommand
    {
        public RecallSceneCommand(ushort groupId, byte sceneId, uint transitionTime)
        {
            GroupID = groupId;
            SceneID = sceneId;
            TransitionTime = transitionTime;
        }
        public ushort GroupID { get; set; }
        public byte SceneID { get; set; }
        public uint TransitionTime { get; set; }
    }
}
