/*
 * Byte-backed choice of setpoint to raise or lower: Heat, Cool or Both.
 */
namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum SetpointRaiseLowerModeEnum : byte
    {
        Heat = 0,
        Cool = 1,
        Both = 2,
    }
}
