/*
 * Values start at 1, so a default of 0 matches no named mode.
 */
namespace RenriLia.Matter.Models.Enums.AccessControl
{
    public enum AccessControlEntryAuthModeEnum : byte // Maximum of 0b11
    {
        PASE = 1,
        CASE = 2,
        Group = 3
    }
}
