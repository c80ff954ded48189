/*
 * Byte codes selecting one of three LED signalling settings for the lock.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum LEDSettingEnum : byte
    {
        NoLEDSignal = 0x00,
        NoLEDSignalAccessAllowed = 0x01,
        LEDSignalAll = 0x02,
    }
}
