/*
 * Range value property name and the directives that set or adjust it.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaRangeControllerConstants
    {
        public const string RangeValue = "rangeValue";
        public const string SetRangeValue = "SetRangeValue";
        public const string AdjustRangeValue = "AdjustRangeValue";
    }
}
