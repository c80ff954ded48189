/*
 * Requests a user's PIN code, keyed by a ushort user ID.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class GetPINCodeCommand
    {
        public GetPINCodeCommand(ushort userId)
        {
            UserID = userId;
        }

        public ushort UserID { get; set; }
    }
}
