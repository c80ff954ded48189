/*
 * Eight status flags are numbered 0 to 7 in declaration order, from Armed at 0 to FireAlarm at 7.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum Status1
    {
        Armed,
        ForceArmed,
        StayArmed,
        InstantArmed,
        StrobeAlarm,
        SilentAlarm,
        AudibleAlarm,
        FireAlarm
    }
}
