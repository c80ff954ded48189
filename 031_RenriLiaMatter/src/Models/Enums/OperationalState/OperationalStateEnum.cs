/*
 * Byte-backed operational states 0 to 3, which RVC OperationalStateEnum reuses unchanged as its
 * first four states.
 */
namespace RenriLia.Matter.Models.Enums.OperationalState
{
    public enum OperationalStateEnum : byte
    {
        Stopped = 0,
        Running = 1,
        Paused = 2,
        Error = 3,
    }
}
