/*
 * Ushort mode tags sharing the common 0x0000 to 0x0009 values with the other mode-tag enums, plus
 * the washer-specific tags Normal, Delicate, Heavy and Whites from 0x4000.
 */
namespace RenriLia.Matter.Models.Enums.LaundryWasherMode
{
    public enum LaundryWasherModeTag : ushort
    {
        Auto = 0x0000,
        Quick = 0x0001,
        Quiet = 0x0002,
        LowNoise = 0x0003,
        LowEnergy = 0x0004,
        Vacation = 0x0005,
        Min = 0x0006,
        Max = 0x0007,
        Night = 0x0008,
        Day = 0x0009,
        Normal = 0x4000,
        Delicate = 0x4001,
        Heavy = 0x4002,
        Whites = 0x4003,
    }
}
