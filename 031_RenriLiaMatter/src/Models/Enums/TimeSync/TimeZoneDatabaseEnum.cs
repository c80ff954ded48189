/*
 * Byte-backed time zone database extent: Full at 0, Partial at 1 and None at 2.
 */
namespace RenriLia.Matter.Models.Enums.TimeSync
{
    public enum TimeZoneDatabaseEnum : byte
    {
        Full = 0,
        Partial = 1,
        None = 2,
    }
}
