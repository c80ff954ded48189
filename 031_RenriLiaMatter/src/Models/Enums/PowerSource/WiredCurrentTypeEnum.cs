/*
 * Byte-backed wired current type, with AC as 0 and DC as 1.
 */
namespace RenriLia.Matter.Models.Enums.PowerSource
{
    public enum WiredCurrentTypeEnum : byte
    {
        AC = 0,
        DC = 1,
    }
}
