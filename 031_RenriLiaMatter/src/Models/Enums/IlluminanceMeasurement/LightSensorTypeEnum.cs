/*
 * Byte codes for light sensor type; the values are not contiguous, with MS at 0x40 and Reserved at
 * 0xFF.
 */
namespace RenriLia.Matter.Models.Enums.IlluminanceMeasurement
{
    public enum LightSensorTypeEnum : byte
    {
        Photodiode = 0x00,
        CMOS = 0x01,
        MS = 0x40,
        Reserved = 0xFF
    }
}
