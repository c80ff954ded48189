/*
 * Byte-backed reasons for an update state change; Unknown is 0 and so is the default.
 */
namespace RenriLia.Matter.Models.Enums.OTASoftwareUpdateRequestor
{
    public enum ChangeReason : byte
    {
        Unknown = 0,
        Success = 1,
        Failure = 2,
        TimeOut = 3,
        DelayByProvider = 4,
    }
}
