/*
 * Request model holding only the group ID whose scenes are all removed.
 */
namespace RenriLia.Matter.Models.Commands.ScenesManagement.Request
{
    public class RemoveAllScenesCommand
    {
        public RemoveAllScenesCommand(ushort groupId)
        {
            GroupID = groupId;
        }
        public ushort GroupID { get; set; }
    }
}
