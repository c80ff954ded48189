/*
 * Byte codes for why a lock operation failed; zero leaves the reason unspecified.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum OperationErrorEnum : byte
    {
        Unspecified = 0x00,
        InvalidCredential = 0x01,
        DisabledUserDenied = 0x02,
        Restricted = 0x03,
        InsufficientBattery = 0x04,
    }
}
