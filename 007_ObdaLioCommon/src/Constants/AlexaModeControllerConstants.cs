/*
 * Mode property and directive names for a mode controller; visible only inside this assembly.
 */
namespace ObdaLio.Common.Constants
{
    internal class AlexaModeControllerConstants
    {
        public const string Mode = "mode";
        public const string SetMode = "SetMode";
        public const string AdjustMode = "AdjustMode";
    }
}
