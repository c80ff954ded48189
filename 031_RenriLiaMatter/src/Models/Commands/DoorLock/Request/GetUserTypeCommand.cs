/*
 * Requests one user's type, keyed by a ushort user ID.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class GetUserTypeCommand
    {
        public GetUserTypeCommand(ushort userId)
        {
            UserID = userId;
        }

        public ushort UserID { get; set; }
    }
}
