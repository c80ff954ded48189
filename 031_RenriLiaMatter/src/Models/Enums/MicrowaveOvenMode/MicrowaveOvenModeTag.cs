/*
 * Microwave oven mode tags stored as ushort: 0x0000 to 0x0009 repeat the common tags found in
 * every mode-tag enum here, while Normal and Defrost sit at 0x4000 and 0x4001.
 */
namespace RenriLia.Matter.Models.Enums.MicrowaveOvenMode
{
    public enum MicrowaveOvenModeTag : ushort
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
        Defrost = 0x4001,
    }
}
