/*
 * Turns a schedule time event into a clock time. Plain Time events return their Time unchanged.
 * Sun events fetch the sun time for their type from the host's Sun node once per cache instance,
 * then add the event's minute offset.
 */
using BOSCommon.Node.Common;
using RenriLia.Tasks.Common.Schedule;

namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors;

public class SunTimeCache(NodeHost host)
{
    private readonly NodeHost _host = host;
    private readonly Dictionary<ScheduleEventType, TimeOnly> _sunTimes = new ();

    public TimeOnly GetHoursMinutes(ScheduleTimeEvent timeEvent)
    {
        if (timeEvent.ScheduleEventType == ScheduleEventType.Time) return timeEvent.Time;
        if (!_sunTimes.TryGetValue(timeEvent.ScheduleEventType, out var time))
        {
            var sunStateVariable = timeEvent.ScheduleEventType switch
            {
                ScheduleEventType.Dawn =>  "DawnTime",
                ScheduleEventType.Day => "DayTime",
                ScheduleEventType.Dusk => "DuskTime",
                ScheduleEventType.Night => "NightTime",
            };
            time = (TimeOnly)_host.GeneralHost.GetNode("Sun", true)!.CallFunction("GetSunTime", sunStateVariable)!;
            _sunTimes[timeEvent.ScheduleEventType] = time;
        }
        // TimeOnly wraps past midnight: a 23:30 sun time with OffsetMinutes 45 gives 00:15.
        return time.AddMinutes(timeEvent.OffsetMinutes);
    }
}
