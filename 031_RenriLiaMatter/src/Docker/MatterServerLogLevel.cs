/*
 * Log levels ordered from Critical (0) to Debug (4), so higher numbers mean more verbose levels.
 */
namespace RenriLia.Matter.Docker
{
    public enum MatterServerLogLevel
    {
        Critical = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        Debug = 4
    }
}
