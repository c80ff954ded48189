/*
 * Directive names for setting or adjusting a percentage, the delta field name an adjustment
 * carries, and the percentage property name.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaPercentageControllerConstants
    {
        public const string SetPercentage = "SetPercentage";
        public const string AdjustPercentage = "AdjustPercentage";
        public const string PercentageDelta = "percentageDelta";
        public const string Percentage = "percentage";
    }
}
