/*
 * Directive, property and delta field names for setting or adjusting a power level; visible only
 * inside this assembly.
 */
namespace ObdaLio.Common.Constants
{
    internal class AlexaPowerLevelControllerConstants
    {
        public const string SetPowerLevel = "SetPowerLevel";
        public const string PowerLevel = "powerLevel";
        public const string AdjustPowerLevel = "AdjustPowerLevel";
        public const string PowerLevelDelta = "powerLevelDelta";
    }
}
