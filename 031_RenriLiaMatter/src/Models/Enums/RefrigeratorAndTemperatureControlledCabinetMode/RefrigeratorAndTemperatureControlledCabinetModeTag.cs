/*
 * Cabinet mode tags as ushort: 0x0000 to 0x0009 are the common tags every mode-tag enum here
 * repeats, and only RapidCool at 0x4000 and RapidFreeze at 0x4001 are cabinet-specific.
 */
namespace RenriLia.Matter.Models.Enums.RefrigeratorAndTemperatureControlledCabinetMode
{
    public enum RefrigeratorAndTemperatureControlledCabinetModeTag : ushort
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
        RapidCool = 0x4000,
        RapidFreeze = 0x4001,
    }
}
