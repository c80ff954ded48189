/*
 * Oven mode tags as ushort values: 0x0000 to 0x0009 are the common tags repeated across every
 * mode-tag enum here, and the oven-specific tags Bake through Steam run contiguously from 0x4000
 * to 0x4009.
 */
namespace RenriLia.Matter.Models.Enums.OvenMode
{
    public enum OvenModeTag : ushort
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
        Bake = 0x4000,
        Convection = 0x4001,
        Grill = 0x4002,
        Roast = 0x4003,
        Clean = 0x4004,
        ConvectionBake = 0x4005,
        ConvectionRoast = 0x4006,
        Warming = 0x4007,
        Proofing = 0x4008,
        Steam = 0x4009,
    }
}
