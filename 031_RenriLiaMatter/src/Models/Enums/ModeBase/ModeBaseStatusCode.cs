/*
 * Byte-backed status codes for mode changes; both RVC mode status enums reuse values 0 to 3
 * unchanged.
 */
namespace RenriLia.Matter.Models.Enums.ModeBase
{
    public enum ModeBaseStatusCode : byte
    {
        Success = 0,
        UnsupportedMode = 1,
        GenericFailure = 2,
        InvalidInMode = 3,
    }
}
