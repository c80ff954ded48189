/*
 * Byte-backed flag in which 0 permits schedule programming and 1 denies it.
 */
namespace RenriLia.Matter.Models.Enums.ThermostatUIConfiguration
{
    public enum ScheduleProgrammingVisibilityEnum : byte
    {
        ScheduleProgrammingPermitted = 0,
        ScheduleProgrammingDenied = 1,
    }
}
