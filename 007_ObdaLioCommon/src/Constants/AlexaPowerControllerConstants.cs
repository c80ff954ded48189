/*
 * Power directive names, the powerState property name and its two values ON and OFF.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaPowerControllerConstants
    {
        public const string TurnOn = "TurnOn";
        public const string TurnOff = "TurnOff";
        public const string PowerState = "powerState";
        public const string On = "ON";
        public const string Off = "OFF";
    }
}
