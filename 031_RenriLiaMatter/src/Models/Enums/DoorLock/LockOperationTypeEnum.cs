/*
 * Byte codes for lock operations, including user events and unlatching, numbered zero through
 * four.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum LockOperationTypeEnum : byte
    {
        Lock = 0x00,
        Unlock = 0x01,
        NonAccessUserEvent = 0x02,
        ForcedUserEvent = 0x03,
        Unlatch = 0x04,
    }
}
