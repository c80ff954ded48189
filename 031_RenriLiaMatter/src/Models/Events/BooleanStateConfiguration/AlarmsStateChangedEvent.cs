/*
 * Holds an alarms state change; AlarmsSuppressed is nullable, so a missing or null key leaves it
 * null, unlike AlarmsActive.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Bitmaps.BooleanStateConfiguration;

namespace RenriLia.Matter.Models.Events.BooleanStateConfiguration;

public class AlarmsStateChangedEvent
{
    [JsonProperty("alarmsActive")]
    public AlarmModeBitmap AlarmsActive { get; set; }

    [JsonProperty("alarmsSuppressed")]
    public AlarmModeBitmap? AlarmsSuppressed { get; set; }
}
