/*
 * Names the RFID slot to clear by a ushort index, which the constructor stores without checks.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class ClearRFIDCodeCommand
    {
        public ClearRFIDCodeCommand(ushort rfidSlotIndex)
        {
            RFIDSlotIndex = rfidSlotIndex;
        }

        public ushort RFIDSlotIndex { get; set; }
    }
}
