/*
 * Event shapes for a smoke and CO alarm, each holding a single enum under its own JSON key. Five
 * events share AlarmStateEnum under "alarmSeverityLevel", so only the class tells a handler
 * whether the severity concerns smoke, CO, an interconnected alarm or a low battery. The two mute
 * events use MuteStateEnum instead.
 */
using RenriLia.Matter.Models.Enums.SmokeCOAlarm;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.SmokeCOAlarm
{
    public class AlarmMutedEvent
    {
        [JsonProperty("alarmMuted")]
        public MuteStateEnum AlarmMuted { get; set; }
    }

    public class COAlarmEvent
    {
        [JsonProperty("alarmSeverityLevel")]
        public AlarmStateEnum AlarmSeverityLevel { get; set; }
    }

    public class EndOfServiceEvent
    {
        [JsonProperty("endOfServiceAlert")]
        public EndOfServiceEnum EndOfServiceAlert { get; set; }
    }

    public class InterconnectCOAlarmEvent
    {
        [JsonProperty("alarmSeverityLevel")]
        public AlarmStateEnum AlarmSeverityLevel { get; set; }
    }

    public class InterconnectSmokeAlarmEvent
    {
        [JsonProperty("alarmSeverityLevel")]
        public AlarmStateEnum AlarmSeverityLevel { get; set; }
    }

    public class LowBatteryEvent
    {
        [JsonProperty("alarmSeverityLevel")]
        public AlarmStateEnum AlarmSeverityLevel { get; set; }
    }

    public class MuteEndedEvent
    {
        [JsonProperty("muteEnded")]
        public MuteStateEnum MuteEnded { get; set; }
    }

    public class SmokeAlarmEvent
    {
        [JsonProperty("alarmSeverityLevel")]
        public AlarmStateEnum AlarmSeverityLevel { get; set; }
    }
}
