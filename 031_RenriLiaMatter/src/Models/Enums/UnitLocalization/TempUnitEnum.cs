/*
 * Byte-backed temperature units with Fahrenheit at 0, so a numeric cast from
 * TemperatureDisplayModeEnum swaps Celsius and Fahrenheit.
 */
namespace RenriLia.Matter.Models.Enums.UnitLocalization
{
    public enum TempUnitEnum : byte
    {
        Fahrenheit = 0,
        Celsius = 1,
        Kelvin = 2,
    }
}
