/*
 * Byte-backed running modes that use SystemModeEnum's numbers for Off at 0, Cool at 3 and Heat at
 * 4.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum ThermostatRunningModeEnum : byte
    {
        [Description("Off")]
        Off = 0,
        [Description("Cool")]
        Cool = 3,
        [Description("Heat")]
        Heat = 4,
    }
}
