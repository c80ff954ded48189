/*
 * Change kinds numbered 0-2; the default 0 means Changed.
 */
namespace RenriLia.Matter.Models.Enums.AccessControl
{
    public enum ChangeTypeEnum : byte
    {
        Changed = 0,
        Added = 1,
        Removed = 2
    }
}
