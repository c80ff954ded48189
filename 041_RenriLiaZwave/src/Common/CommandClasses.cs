/*
 * Names the one-byte command class ids in an enum backed by byte, so a class such as
 * ThermostatSetpoint can cast its member straight to the byte it returns as CommandClassId. The
 * values are fixed ids rather than positions, so a new member needs its own explicit value.
 */
namespace RenriLia.Zwave.Common
{
    /// <summary>
    /// Command class ids the node builds objects for (the byte that follows the node in a report).
    /// </summary>
    public enum CommandClasses : byte
    {
        BASIC = 0x20,
        SWITCH_BINARY = 0x25,
        SWITCH_MULTILEVEL = 0x26,
        SCENE_ACTIVATION = 0x2B,
        SENSOR_BINARY = 0x30,
        SENSOR_MULTILEVEL = 0x31,
        METER = 0x32,
        COLOR_SWITCH = 0x33,
        THERMOSTAT_MODE = 0x40,
        THERMOSTAT_OPERATING_STATE = 0x42,
        THERMOSTAT_SETPOINT = 0x43,
        THERMOSTAT_FAN_MODE = 0x44,
        THERMOSTAT_FAN_STATE = 0x45,
        CRC_16_ENCAP = 0x56,
        CENTRAL_SCENE = 0x5B,
        ZWAVEPLUS_INFO = 0x5E,
        MULTI_INSTANCE = 0x60,
        CONFIGURATION = 0x70,
        NOTIFICATION = 0x71,
        MANUFACTURER_SPECIFIC = 0x72,
        PROTECTION = 0x75,
        SOUND_SWITCH = 0x79,
        BATTERY = 0x80,
        CLOCK = 0x81,
        WAKE_UP = 0x84,
        ASSOCIATION = 0x85,
        VERSION = 0x86,
        MULTI_CHANNEL_ASSOCIATION = 0x8E,
        MULTI_CMD = 0x8F,
        SENSOR_ALARM = 0x9C,
    }
}
