/*
 * Byte-backed result codes for target navigation, with Success at 0.
 */
namespace RenriLia.Matter.Models.Enums.TargetNavigator
{
    public enum StatusEnum : byte
    {
        Success = 0,
        TargetNotFound = 1,
        NotAllowed = 2,
    }
}
