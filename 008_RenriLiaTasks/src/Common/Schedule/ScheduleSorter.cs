/*
 * Orders schedule time events and finds the event that most recently should have fired, using each
 * event's own next and presumed last execution times. The overloads without a time use
 * DateTime.Now.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriLia.Tasks.Common.Schedule
{
  public static class ScheduleSorter
  {

    public static List<ScheduleTimeEvent> SortByNextExecution(List<ScheduleTimeEvent> scheduleTimeEvents)
    {
      return SortByNextExecution(scheduleTimeEvents, DateTime.Now);
    }

    public static List<ScheduleTimeEvent> SortByNextExecution(List<ScheduleTimeEvent> scheduleTimeEvents, DateTime now)
    {
      // LINQ ordering is stable, so the later steps keep this latest-first order within each
      // group. Disabled events come first. Among enabled events, those whose next run is already
      // past come before those still ahead. For example, at 11:00, next runs at 10:00, 12:00 and
      // 08:00 end up as 10:00, 08:00, 12:00.
      var sorted = scheduleTimeEvents.OrderByDescending(x => x.GetNextExecution(now));

      var disabled = sorted.Where(x => x.Enabled == false);
      var enabled = sorted.Where(x => x.Enabled == true);
      enabled = enabled.OrderByDescending(x => x.GetNextExecution(now) < now);

      return disabled.Concat(enabled).ToList();
    }

    public static List<ScheduleTimeEvent> SortByPresumedLastExecution(List<ScheduleTimeEvent> scheduleTimeEvents)
    {
      // Events are ordered from the oldest presumed last run to the newest.
      return scheduleTimeEvents
        .OrderBy(x => x.GetPresumedLastExecution())
        .ToList();
    }

    public static ScheduleTimeEvent GetLastEvent(List<ScheduleTimeEvent> scheduleTimeEvents)
    {
      return GetLastEvent(scheduleTimeEvents, DateTime.Now);
    }

    public static ScheduleTimeEvent GetLastEvent(List<ScheduleTimeEvent> scheduleTimeEvents, DateTime now)
    {
      // Events with a presumed last run of DateTime.MinValue, or one at or after now, are skipped.
      // The most recent remaining run wins, and null is returned when no event qualifies.
      return scheduleTimeEvents
        .Where(x => x.Enabled)
        .Select(x => (ScheduleTimeEvent: x, LastExecution: x.GetPresumedLastExecution(now)))
        .Where(x => x.LastExecution != DateTime.MinValue && x.LastExecution < now)
        .OrderByDescending(x => x.LastExecution)
        .Select(x => x.ScheduleTimeEvent)
        .FirstOrDefault();
    }

  }
}
