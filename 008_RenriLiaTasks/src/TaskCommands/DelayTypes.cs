/*
 * Lists the time units for delay and restart intervals. Restart intervals have no milliseconds
 * unit.
 */
namespace RenriLia.Tasks.TaskCommands
{
    public enum DelayIntervalEnum
    {
        Miliseconds, Seconds, Minutes, Hours
    }

    public enum RestartIntervalEnum
    {
        Seconds, Minutes, Hours
    }
}
