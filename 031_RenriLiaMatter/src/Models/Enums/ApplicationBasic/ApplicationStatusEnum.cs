/*
 * Application states numbered 0-3; the default 0 is Stopped.
 */
namespace RenriLia.Matter.Models.Enums.ApplicationBasic
{
    public enum ApplicationStatusEnum : byte
    {
        Stopped = 0,
        ActiveVisibleFocus = 1,
        ActiveHidden = 2,
        ActiveVisibleNotFocus = 3,
    }
}
