/*
 * Byte-backed wired power fault kinds, with Unspecified at 0 as the default.
 */
namespace RenriLia.Matter.Models.Enums.PowerSource
{
    public enum WiredFaultEnum : byte
    {
        Unspecified = 0,
        OverVoltage = 1,
        UnderVoltage = 2,
    }
}
