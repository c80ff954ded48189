/*
 * Directive names for setting or adjusting brightness, plus the property name "brightness" they
 * act on.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaBrightnessControlerConstants
    {
        public const string AdjustBrightness = "AdjustBrightness";
        public const string SetBrightness = "SetBrightness";
        public const string Brightness = "brightness";
    }
}
