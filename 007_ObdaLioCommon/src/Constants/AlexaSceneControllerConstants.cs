/*
 * Directive name to activate a scene, and the event name reporting that activation began.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaSceneControllerConstants
    {
        public const string Activate = "Activate";
        public const string ActivationStarted = "ActivationStarted";
    }
}
