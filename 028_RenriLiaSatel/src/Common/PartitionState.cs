/*
 * Partition states; Unknown is zero and so is the enum's default value.
 */
namespace RenriLia.Satel.Common
{
    public enum PartitionState
    {
        Unknown = 0,
        Armed,
        Stay,
        Instant,
        Disarmed,
        InAlarm,
        ExitDelay,
        EntryDelay
    }
}
