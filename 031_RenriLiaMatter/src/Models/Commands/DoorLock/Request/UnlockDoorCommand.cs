/*
 * Holds the PIN string for an unlock request; UnlockWithTimeoutCommand extends this class.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class UnlockDoorCommand
    {
        public UnlockDoorCommand(string pinCode)
        {
            PINCode = pinCode;
        }

        public string PINCode { get; set; }
    }
}
