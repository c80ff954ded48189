/*
 * Request model holding the unsigned 16-bit group ID whose scene membership is requested.
 */
namespace RenriLia.Matter.Models.Commands.ScenesManagement.Request
{
    public class GetSceneMembershipCommand
    {
        public GetSceneMembershipCommand(ushort groupId)
        {
            GroupID = groupId;
        }
        public ushort GroupID { get; set; }
    }
}
