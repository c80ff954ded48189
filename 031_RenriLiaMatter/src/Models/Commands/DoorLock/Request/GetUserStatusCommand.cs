/*
 * Requests one user's status, keyed by a ushort user ID stored unchecked.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class GetUserStatusCommand
    {
        public GetUserStatusCommand(ushort userId)
        {
            UserID = userId;
        }

        public ushort UserID { get; set; }
    }
}
