/*
 * Names partition conditions; Unknown comes first, so it holds value zero and is the default.
 */
namespace RenriLia.Paradox.Common
{
    public enum PartitionState
    {
        Unknown,
        Armed,
        StayArmed,
        InstantArmed,
        ForceArmed,
        InAlarm,
        ExitDelay,
        EntryDelay,
        Disarmed
    }
}
