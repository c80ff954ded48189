/*
 * Water heater mode tags as ushort: the common tags sit at 0x0000 to 0x0009 as in the other
 * mode-tag enums, plus Off, Manual and Timed at 0x4000 to 0x4002.
 */
namespace RenriLia.Matter.Models.Enums.WaterHeaterMode
{
    public enum WaterHeaterModeTag : ushort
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
        Off = 0x4000,
        Manual = 0x4001,
        Timed = 0x4002,
    }
}
