/*
 * Names the PIN slot to clear by a ushort index, which the constructor stores without checks.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class ClearPINCodeCommand
    {
        public ClearPINCodeCommand(ushort pinSlotIndex)
        {
            PINSlotIndex = pinSlotIndex;
        }

        public ushort PINSlotIndex { get; set; }
    }
}
