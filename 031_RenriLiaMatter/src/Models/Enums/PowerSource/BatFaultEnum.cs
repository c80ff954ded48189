/*
 * Byte-backed battery fault kinds, with Unspecified at 0 as the default.
 */
namespace RenriLia.Matter.Models.Enums.PowerSource
{
    public enum BatFaultEnum : byte
    {
        Unspecified = 0,
        OverTemp = 1,
        UnderTemp = 2,
    }
}
