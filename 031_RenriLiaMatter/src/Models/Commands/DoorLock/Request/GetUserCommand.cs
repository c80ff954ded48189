/*
 * Requests one user's record, keyed by a ushort user ID.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class GetUserCommand
    {
        public GetUserCommand(ushort userId)
        {
            UserID = userId;
        }

        public ushort UserID { get; set; }
    }
}
