/*
 * Byte-backed battery replaceability classes 0 to 3, with Unspecified as the default value 0.
 */
namespace RenriLia.Matter.Models.Enums.PowerSource
{
    public enum BatReplaceabilityEnum : byte
    {
        Unspecified = 0,
        NotReplaceable = 1,
        UserReplaceable = 2,
        FactoryReplaceable = 3,
    }
}
