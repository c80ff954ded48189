/*
 * Carries the PIN code string sent with a lock request, stored unchecked.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class LockDoorCommand
    {
        public LockDoorCommand(string pinCode)
        {
            PINCode = pinCode;
        }

        public string PINCode { get; set; }
    }
}
