/*
 * Requests a user's RFID code, keyed by a ushort user ID.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class GetRFIDCodeCommand
    {
        public GetRFIDCodeCommand(ushort userId)
        {
            UserID = userId;
        }

        public ushort UserID { get; set; }
    }
}
