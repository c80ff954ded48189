/*
 * Ordered privilege levels from 1 to 5; the default value 0 has no member.
 */
namespace RenriLia.Matter.Models.Enums.AccessControl
{
    public enum AccessControlEntryPrivilegeEnum : byte // Maxim of 0b11111
    {
        View = 1,
        ProxyView = 2,
        Operate = 3,
        Manage = 4,
        Administer = 5
    };
}
