/*
 * Restriction kinds numbered 0-3; the default 0 is AttributeAccessForbidden.
 */
namespace RenriLia.Matter.Models.Enums.AccessControl
{
    public enum AccessRestrictionTypeEnum : byte
    {
        AttributeAccessForbidden = 0,
        AttributeWriteForbidden = 1,
        CommandForbidden = 2,
        EventForbidden = 3
    }
}
