/*
 * Byte-backed display unit with Celsius at 0, the reverse of TempUnitEnum's numbering.
 */
namespace RenriLia.Matter.Models.Enums.ThermostatUIConfiguration
{
    public enum TemperatureDisplayModeEnum : byte
    {
        Celsius = 0,
        Fahrenheit = 1,
    }
}
