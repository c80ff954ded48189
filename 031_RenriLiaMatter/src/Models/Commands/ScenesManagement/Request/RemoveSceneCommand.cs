/*
 * Request model identifying one scene to remove by its unsigned 16-bit group ID and byte scene ID.
 */
namespace RenriLia.Matter.Models.Commands.ScenesManagement.Request
{
    public class RemoveSceneCommand
    {
        public RemoveSceneCommand(ushort groupId, byte sceneId)
        {
            GroupID = groupId;
            SceneID = sceneId;
        }
        public ushort GroupID { get; set; }
        public byte SceneID { get; set; }
    }
}
