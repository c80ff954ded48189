/*
 * Byte codes for user status: available, or occupied and enabled or disabled; value 2 is skipped.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum UserStatusEnum : byte
    {
        Available = 0x00,
        OccupiedEnabled = 0x01,
        OccupiedDisabled = 0x03,
    }
}
