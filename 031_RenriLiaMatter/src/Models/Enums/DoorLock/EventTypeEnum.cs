/*
 * Byte codes classifying door lock events as operation, programming or alarm.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum EventTypeEnum : byte
    {
        Operation = 0x00,
        Programming = 0x01,
        Alarm = 0x02,
    }
}
