/*
 * Request model identifying the scene to view by a group ID and scene ID pair, as the store and
 * remove requests do.
 */
namespace RenriLia.Matter.Models.Commands.ScenesManagement.Request
{
    public class ViewSceneCommand
    {
        public ViewSceneCommand(ushort groupId, byte sceneId)
        {
            GroupID = groupId;
            SceneID = sceneId;
        }
        public ushort GroupID { get; set; }
        public byte SceneID { get; set; }
    }
}
