/*
 * Detection state property name for a motion sensor.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaMotionSensorConstants
    {
        public const string DetectionState = "detectionState";
    }
}
