/*
 * Byte-backed setpoint hold flag: SetpointHoldOff at 0 and SetpointHoldOn at 1.
 */
namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum TemperatureSetpointHoldEnum : byte
    {
        SetpointHoldOff = 0,
        SetpointHoldOn = 1,
    }
}
