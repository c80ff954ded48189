/*
 * Cause-type strings for change reports from app, physical, voice, poll or rule triggers; visible
 * only inside this assembly.
 */
namespace ObdaLio.Common.Constants
{
    internal class AlexaCauseTypeConstants
    {
        public const string AppInteraction = "APP_INTERACTION";
        public const string PhysicalInteraction = "PHYSICAL_INTERACTION";
        public const string PeriodicPoll = "PERIODIC_POLL";
        public const string RuleTrigger = "RULE_TRIGGER";
        public const string VoiceInteraction = "VOICE_INTERACTION";
    }
}
