/*
 * Partition states as named int values: 0 to 6 in order, then 9, 10, 11 and 18.
 */
namespace RenriLia.DSC.Common
{
    public enum PartitionState : int
    {
        None,
        Away,
        Disarmed,
        EntryDelayInProgress,
        ExitDelayInProgress,
        InAlarm,
        InvalidAccessCode,
        NotReady = 9,
        Ready = 10,
        Stay = 11,
        Unknown = 18
    }
}
