/*
 * Byte-backed source of a setpoint change: Manual at 0, Schedule at 1 and External at 2.
 */
namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum SetpointChangeSourceEnum : byte
    {
        Manual = 0,
        Schedule = 1,
        External = 2,
    }
}
