/*
 * Cleaning mode tags as ushort: 0x0000 to 0x0009 repeat the common tags of the other mode-tag
 * enums, and DeepClean through VacuumThenMop occupy 0x4000 to 0x4003.
 */
namespace RenriLia.Matter.Models.Enums.RVCCleanMode
{
    public enum RVCCleanModeTag : ushort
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
        DeepClean = 0x4000,
        Vacuum = 0x4001,
        Mop = 0x4002,
        VacuumThenMop = 0x4003,
    }
}
