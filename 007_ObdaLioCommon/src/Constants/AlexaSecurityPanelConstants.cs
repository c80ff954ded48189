/*
 * Arm state property name, the arm and disarm directive names, and the alarm value string.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaSecurityPanelConstants
    {
        public const string ArmState = "armState";
        public const string Arm = "Arm";
        public const string Disarm = "Disarm";
        public const string Alarm = "ALARM";

    }
}
