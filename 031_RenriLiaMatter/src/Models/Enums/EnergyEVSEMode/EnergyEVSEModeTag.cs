/*
 * Ushort mode tags: 0x0000 to 0x0009 match the common tags repeated across the mode-tag enums
 * here, while 0x4000 to 0x4003 add manual, time-of-use, solar charging and V2X modes.
 */
namespace RenriLia.Matter.Models.Enums.EnergyEVSEMode
{
    public enum EnergyEVSEModeTag : ushort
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
        Manual = 0x4000,
        TimeOfUse = 0x4001,
        SolarCharging = 0x4002,
        V2X = 0x4003,
    }
}
