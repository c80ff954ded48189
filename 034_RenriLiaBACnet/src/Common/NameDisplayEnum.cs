/*
 * Choices for showing an object by name, identifier or both.
 */
namespace RenriLia.BACnet.Common
{
    public enum NameDisplayEnum
    {
        Name,
        ObjectIdentifier,
        Both
    }
}
