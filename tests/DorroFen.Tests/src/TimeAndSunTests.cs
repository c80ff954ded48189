/*
 * Drives General\Time and General\Sun inside a full RunningServer, setting settings and reading
 * values and function results by name through NodeHost. The Sun test pins the clock and
 * coordinates and then fires one minute tick. The holiday test stores holiday, vacation and
 * working-day settings and restarts the server so they are loaded back. It then checks both the
 * node's values and HolidayCalculator directly. The time-zone test swaps OS.Current for a
 * recorder, and the validator test loads each holiday validator by type name and probes its
 * limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Node.Common;
using DorroFen.TimeUtilities;
using DorroFen.TimeUtilities.Holidays;
using Services.Tests;
using Xunit;

namespace DorroFen.Tests
{
    /// <summary>General\Time's holidays and General\Sun's position in the started server.</summary>
    public class TimeAndSunTests
    {
        [Fact]
        public void Sun_PositionOnMinuteTick_MatchesAlmanac()
        {
            // NREL's Solar Position Algorithm (Reda and Andreas, 2004), its worked example: Golden,
            // Colorado, 17 October 2003 12:30:30 MST: zenith 50.11162 (altitude 39.888), azimuth 194.34024.
            using (var server = new RunningServer())
            {
                NodeHost sunHost = server.Root.GetNode(@"General\Sun");
                var sun = (Sun)sunHost.NodeObject;
                // 19:30:30 UTC is the example's 12:30:30 local time at UTC-7.
                sun.UtcNow = () => new DateTime(2003, 10, 17, 19, 30, 30, DateTimeKind.Utc);
                sunHost.SetSetting("Latitude", 39.742476, false);
                sunHost.SetSetting("Longitude", -105.1786, false);

                // The real time is passed to the tick. The assertions can only hold if the node
                // takes its position from the injected UtcNow rather than from this argument.
                server.Root.MinuteTickTree(DateTime.Now);

                // The test allows one degree either side of the reference altitude and azimuth.
                Assert.InRange((double)sunHost.GetValue("Altitude"), 39.888 - 1, 39.888 + 1);
                Assert.InRange((double)sunHost.GetValue("Azimuth"), 194.340 - 1, 194.340 + 1);
            }
        }

        [Fact]
        public void HolidaysVacationsAndWorkingDays()
        {
            using (var server = new RunningServer())
            {
                NodeHost time = server.Root.GetNode(@"General\Time");
                DateTime today = DateTime.Today;
                // Easter Monday refers to Easter by name, so Easter must be in the same list.
                // Founding is set to today's month and day, so IsHoliday is true on whatever day
                // the test runs.
                time.SetSetting("Holidays", new List<Holiday>
                {
                    new Holiday { Name = "Easter", Type = HolidayType.Easter },
                    new Holiday { Name = "Easter Monday", Type = HolidayType.DaysAfterHoliday, HolidayName = "Easter", DaysAfterHoliday = 1 },
                    new Holiday { Name = "Thanksgiving", Type = HolidayType.WeekOfMonth, Month5 = 11, WeekOfMonth = 4, DayOfWeek5 = DayOfWeek.Thursday },
                    new Holiday { Name = "Memorial Day", Type = HolidayType.WeekOfMonth, Month5 = 5, WeekOfMonth = 5, DayOfWeek5 = DayOfWeek.Monday },
                    new Holiday { Name = "Founding", Type = HolidayType.FixedDay, Month2 = today.Month, Day2 = today.Day },
                });

                // The vacation runs from a day before now to a day after, so the current moment
                // always falls inside it.
                time.SetSetting("Vacations", new List<Vacation> { new Vacation(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), "Summer") });
                time.SetSetting("WorkingDays", new WorkingDays { Saturday = true, Sunday = true });
                // The settings only take effect as loaded after the restart. The Time host is then
                // looked up again instead of reusing the reference taken before.
                server.Restart();
                time = server.Root.GetNode(@"General\Time");

                // Update recomputes the flags and names for today from the stored settings.
                time.CallFunction("Update");
                Assert.True((bool)time.GetValue("IsHoliday"));
                Assert.Equal("Founding", time.GetValue("HolidayName"));
                Assert.True((bool)time.GetValue("IsVacation"));
                Assert.Equal("Summer", time.GetValue("VacationName"));
                Assert.False((bool)time.GetValue("IsWorkingDay"));

                var holidays = (List<Holiday>)time.GetSetting("Holidays");
                // Calculate returns the matching holiday or null. Easter Monday is checked in two
                // different years, one day after each Easter.
                Assert.Equal("Easter", HolidayCalculator.Calculate(holidays, new DateTime(2025, 4, 20))?.Name);
                Assert.Equal("Easter Monday", HolidayCalculator.Calculate(holidays, new DateTime(2025, 4, 21))?.Name);
                Assert.Null(HolidayCalculator.Calculate(holidays, new DateTime(2025, 4, 22)));
                Assert.Equal("Easter Monday", HolidayCalculator.Calculate(holidays, new DateTime(2026, 4, 6))?.Name);
                Assert.Equal("Thanksgiving", HolidayCalculator.Calculate(holidays, new DateTime(2025, 11, 27))?.Name);
                // Week 5 stands for the last Monday of the month. The date tested here is the
                // fourth Monday of a May that has only four Mondays.
                Assert.Equal("Memorial Day", HolidayCalculator.Calculate(holidays, new DateTime(2024, 5, 27))?.Name);
                // Late November, past Thanksgiving, looks a year ahead; so does the last full week once it has begun.
                Assert.Null(HolidayCalculator.Calculate(holidays, new DateTime(2025, 11, 29)));
                var lastFullWeek = new Holiday { Name = "Last full week", Type = HolidayType.LastFullWeekOfMonth, Month3 = 5, DayOfWeek3 = DayOfWeek.Monday };
                HolidayCalculator.Calculate(new List<Holiday> { lastFullWeek }, new DateTime(2024, 5, 25));
                // Calculate writes the date it finds into the Holiday object itself, and this
                // assertion reads that field.
                Assert.Equal(new DateTime(2025, 5, 26), lastFullWeek.Date);

                // Every day of the week is a working day once it is neither holiday nor vacation.
                time.SetSetting("Holidays", new List<Holiday>(), false);
                time.SetSetting("Vacations", new List<Vacation>(), false);
                time.CallFunction("Update");
                Assert.True((bool)time.GetValue("IsWorkingDay"));
            }
        }

        [Fact]
        public void TimeZone_SetThroughTheOSSeam()
        {
            // OS.Current is shared by the whole process. The original is kept and put back in
            // finally, even when an assertion fails.
            IOS system = OS.Current;
            var os = new RecordingOS();
            OS.Current = os;
            try
            {
                using (var server = new RunningServer())
                {
                    NodeHost time = server.Root.GetNode(@"General\Time");
                    Assert.True((bool)time.CallFunction("SetCurrentTimeZone", "Europe/Ljubljana"));
                    // A zone name followed by extra text is refused. The next assertion proves
                    // that only the valid zone reached the OS as a command.
                    Assert.False((bool)time.CallFunction("SetCurrentTimeZone", "Europe/Ljubljana; reboot"));
                    Assert.Equal("timedatectl set-timezone Europe/Ljubljana", os.Commands.Single(c => c.StartsWith("timedatectl")));
                }
            }
            finally
            {
                OS.Current = system;
            }
        }

        [Theory]
        [InlineData(typeof(MonthValidator), 1, 12)]
        [InlineData(typeof(DayValidator), 1, 31)]
        [InlineData(typeof(WeekOfMonthValidator), 1, 5)]
        [InlineData(typeof(FixedDayXYearsValidator), 1, 100)]
        [InlineData(typeof(FixedDateStartYearValidator), 1, 3000)]
        public void HolidayValidators_AcceptTheirRange(Type validatorType, int minimum, int maximum)
        {
            // Holiday's settings name them by type name, as the configurator loads them.
            var validator = (IValidationAttribute)Activator.CreateInstance(Type.GetType(validatorType.FullName + ", DorroFen"));

            // Both limits are inclusive, and one step past either limit fails. A numeric string is
            // refused even when its number is in range, so the validator checks the value's type
            // as well as its size.
            Assert.True(validator.Validate(null, minimum));
            Assert.True(validator.Validate(null, maximum));
            Assert.False(validator.Validate(null, minimum - 1));
            Assert.False(validator.Validate(null, maximum + 1));
            Assert.False(validator.Validate(null, "1"));
            Assert.False(string.IsNullOrEmpty(validator.Message));
        }
    }
}
