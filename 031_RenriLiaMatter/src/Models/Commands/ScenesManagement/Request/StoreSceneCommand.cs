/*
 * Request model naming the scene to store by its unsigned 16-bit group ID and byte scene ID.
 */
namespace RenriLia.Matter.Models.Commands.ScenesManagement.Request
{
    public class StoreSceneCommand
    {
        public StoreSceneCommand(ushort groupId, byte sceneId)
        {
            GroupID = groupId;
            SceneID = sceneId;
        }
        public ushort GroupID { get; set; }
        public byte SceneID { get; set; }
    }
}
