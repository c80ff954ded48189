/*
 * Byte status codes DUPLICATE and OCCUPIED, numbered 2 and 3.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum StatusCodeEnum : byte
    {
        DUPLICATE = 0x02,
        OCCUPIED = 0x03,
    }
}
