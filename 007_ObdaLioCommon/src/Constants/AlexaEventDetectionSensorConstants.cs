/*
 * Property name for the human presence detection state of an event detection sensor.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaEventDetectionSensorConstants
    {
        public const string HumanPresenceDetectionState = "humanPresenceDetectionState";
    }
}
