/*
 * Byte codes for door lock operating modes, from Normal at zero to Passage at four.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum OperatingModeEnum : byte
    {
        Normal = 0x00,
        Vacation = 0x01,
        Privacy = 0x02,
        NoRemoteLockUnlock = 0x03,
        Passage = 0x04,
    }
}
