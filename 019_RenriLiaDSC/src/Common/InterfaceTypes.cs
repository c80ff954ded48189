/*
 * Declares the two interface kinds, PC5401 and IT100, as enum values.
 */
namespace RenriLia.DSC.Common
{
    public enum InterfaceTypes
    {
        PC5401,
        IT100
    }
}
