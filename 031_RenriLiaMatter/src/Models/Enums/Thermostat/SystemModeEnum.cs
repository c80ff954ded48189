/*
 * Byte-backed thermostat system modes with display Descriptions. Value 0x02 is skipped, so Auto at
 * 0x01 is followed by Cool at 0x03, and Off, Cool and Heat share their numbers with
 * ThermostatRunningModeEnum.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum SystemModeEnum : byte
    {
        [Description("Off")]
        Off = 0x00,
        [Description("Auto")]
        Auto = 0x01,
        [Description("Cool")]
        Cool = 0x03,
        [Description("Heat")]
        Heat = 0x04,
        [Description("Emergency Heat")]
        EmergencyHeat = 0x05,
        [Description("Precooling")]
        Precooling = 0x06,
        [Description("Fan Only")]
        FanOnly = 0x07,
        [Description("Dry")]
        Dry = 0x08,
        [Description("Sleep")]
        Sleep = 0x09,
    }
}
