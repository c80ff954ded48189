/*
 * Adds a ushort timeout to an unlock request; the base constructor stores the PIN before Timeout
 * is set.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class UnlockWithTimeoutCommand : UnlockDoorCommand
    {
        public UnlockWithTimeoutCommand(ushort timeout, string pinCode) : base(pinCode)
        {
            Timeout = timeout;
        }

        public ushort Timeout { get; set; }
    }
}
