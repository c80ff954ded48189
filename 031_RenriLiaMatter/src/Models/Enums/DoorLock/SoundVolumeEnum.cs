/*
 * Byte codes for lock sound volume; note that Medium is 3, after High.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum SoundVolumeEnum : byte
    {
        Silent = 0x00,
        Low = 0x01,
        High = 0x02,
        Medium = 0x03,
    }
}
