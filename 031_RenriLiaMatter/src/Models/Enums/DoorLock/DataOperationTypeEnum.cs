/*
 * Byte codes naming the kind of data change: add, clear or modify.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum DataOperationTypeEnum : byte
    {
        Add = 0x00,
        Clear = 0x01,
        Modify = 0x02,
    }
}
