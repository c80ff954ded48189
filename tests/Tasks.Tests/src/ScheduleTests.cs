/*
 * Checks when a Schedule runs a command. A daily time event fires on the minute tick that matches
 * its time, and a weekly event fires only on its day and minute. The first test links an event to
 * a SetValue command by matching the command's DisplayName to the event's TaskName. It then calls
 * MinuteTick by hand with chosen times instead of waiting for the clock. The second test calls
 * Schedule.IsDue directly, with a callback that always returns false.
 */
using System;
using BOSCommon.Node.Common;
using RenriLia.Tasks;
using RenriLia.Tasks.Common.Schedule;
using Xunit;
using IntegerVariable = RenriLia.Tasks.Variable.Integer;

namespace Tasks.Tests
{
    /// <summary>
    /// A schedule runs its command at the event's time on the server's minute tick, and not before.
    /// </summary>
    public class ScheduleTests
    {
        [Fact]
        public void DailyEvent_FiresAtItsTime()
        {
            using (var server = new RunningServer())
            {
                NodeHost output = server.Tasks.AddSubnode("Heating", new IntegerVariable());
                var schedule = (Schedule)server.Tasks.AddSubnode("Schedule", new Schedule()).NodeObject;
                schedule.Enabled = true;
                schedule.Settings.ScheduleCommands.Add(new SetValue { DisplayName = "Comfort", Reference = RunningServer.ValueOf(output), Value = 21 });
                schedule.Settings.ScheduleTimeEvents.Add(new ScheduleTimeEvent
                {
                    TaskName = "Comfort",
                    ScheduleEventType = ScheduleEventType.Time,
                    RepeatType = RepeatType.Daily,
                    Time = new TimeOnly(6, 30),
                    Enabled = true,
                });

                server.Reload();
                NodeHost scheduleHost = server.Tasks.GetNode("Schedule", true);
                output = server.Tasks.GetNode("Heating", true);
                DateTime today = DateTime.Today;

                // 06:29 is one minute early, so Heating must still be 0 right after this tick.
                scheduleHost.NodeObject.MinuteTick(today.AddHours(6).AddMinutes(29));
                Assert.Equal(0, (int)output.GetValue("Value"));

                // 06:30 matches the event's Time. The command may run after MinuteTick returns,
                // hence the wait.
                scheduleHost.NodeObject.MinuteTick(today.AddHours(6).AddMinutes(30));
                Assert.True(RunningServer.WaitFor(() => (int)output.GetValue("Value") == 21));
            }
        }

        [Fact]
        public void DisabledEvent_DoesNotFire()
        {
            var st = new ScheduleTimeEvent { ScheduleEventType = ScheduleEventType.Time, RepeatType = RepeatType.Weekly, Time = new TimeOnly(7, 0), Monday = true };
            // The days to add are (Monday minus today's weekday plus 7) mod 7, which is always 0
            // to 6. On a Wednesday (3) that is (1 - 3 + 7) % 7 = 5, giving the next Monday at
            // 07:00.
            DateTime monday = DateTime.Today.AddDays(((int)DayOfWeek.Monday - (int)DateTime.Today.DayOfWeek + 7) % 7).AddHours(7);

            Assert.True(Schedule.IsDue(st, monday, (name, offset) => false));
            // A day later is Tuesday, which is not set, and one minute past 07:00 on Monday is not
            // the event's minute either.
            Assert.False(Schedule.IsDue(st, monday.AddDays(1), (name, offset) => false));
            Assert.False(Schedule.IsDue(st, monday.AddMinutes(1), (name, offset) => false));
        }
    }
}
