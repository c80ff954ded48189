/*
 * Directive names for setting, raising or lowering color temperature, and the Kelvin property
 * those directives change.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaColorTemperatureControllerConstants
    {
        public const string DecreaseColorTemperature = "DecreaseColorTemperature";
        public const string IncreaseColorTemperature = "IncreaseColorTemperature";
        public const string SetColorTemperature = "SetColorTemperature";
        public const string ColorTemperatureInKelvin = "colorTemperatureInKelvin";
    }
}
