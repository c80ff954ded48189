/*
 * Property name and its two state values for a contact sensor's detection reading.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaContactSensorConstants
    {
        public const string DetectionState = "detectionState";
        public const string Detected = "DETECTED";
        public const string NotDetected = "NOT_DETECTED";
    }
}
