/*
 * Checks the Sun node against almanac figures. StartSunAsync starts a Sun alone as a tree root
 * with an injected clock, UTC as its time zone and fixed coordinates, so neither the machine clock
 * nor a location lookup affects the results. Each test then reads the computed times, phase flags,
 * altitude and moon values, or polls the event check minute by minute.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using Xunit;

namespace DorroFen.Tests
{
    /// <summary>
    /// The Sun node at a set place and time, against almanac values (times in UTC, to 2 minutes).
    /// </summary>
    public class SunTests
    {
        /// <summary>
        /// Latitude and Longitude are set after CreateRoot and before InitTree, so initialisation
        /// already sees them. LookUpLocation throws if anything calls it.
        /// </summary>
        private static async Task<Sun> StartSunAsync(double latitude, double longitude, DateTime utcNow)
        {
            var sun = new Sun
            {
                UtcNow = () => utcNow,
                TimeZone = () => TimeZoneInfo.Utc,
                LookUpLocation = () => throw new InvalidOperationException("The location is set."),
            };
            NodeHost root = NodeHost.CreateRoot("Sun", sun, null, Path.GetTempPath());
            sun.Latitude = latitude;
            sun.Longitude = longitude;
            root.InitTree();
            await root.StartTreeAsync();
            return sun;
        }

        /// <summary>
        /// The difference is a plain TimeSpan subtraction and is not wrapped at midnight. For
        /// example, 06:43:30 checked against 6, 42 gives 1.5 minutes and passes.
        /// </summary>
        private static void Near(int hour, int minute, TimeOnly actual)
        {
            double difference = Math.Abs((actual.ToTimeSpan() - new TimeSpan(hour, minute, 0)).TotalMinutes);
            Assert.True(difference <= 2, $"expected about {hour:00}:{minute:00}, got {actual}");
        }

        [Fact]
        public async Task WinterMorning_Ljubljana()
        {
            // 2024-12-21, before sunrise: sunrise 07:42 and sunset 16:20 CET; the moon wanes after full (Dec 15).
            Sun sun = await StartSunAsync(46.05, 14.5, new DateTime(2024, 12, 21, 5, 30, 0, DateTimeKind.Utc));

            // The expected values are the local CET almanac times minus one hour, because the node
            // runs on UTC.
            Near(6, 42, sun.Sunrise);
            Near(15, 20, sun.Sunset);
            Near(11, 0, sun.SolarNoonTime);
            Assert.Equal((int)DayPhase.Dawn, sun.Mode.Mode);
            Assert.True(sun.Dawn && !sun.Day && sun.NotDay);
            Assert.Equal(100, sun.Position);
            Assert.InRange(sun.Altitude, -13, -9);
            Assert.Equal("Waning Gibbous", sun.MoonMode.ToString());
            Assert.InRange(sun.MoonIllumination, 60, 72);
            Assert.True(sun.SunTimeOccurs("NightTime"));
            Assert.Equal(sun.DuskTime, sun.GetSunTime("DuskTime"));
        }

        [Fact]
        public async Task DuskEvent_DueInItsOwnMinuteOnly()
        {
            DateTime now = new DateTime(2024, 12, 21, 5, 30, 0, DateTimeKind.Utc);
            Sun sun = await StartSunAsync(46.05, 14.5, now);
            // StartSunAsync's clock captured its own parameter. This line points the clock at the
            // local variable, so each step of the loop below moves the time the node sees.
            sun.UtcNow = () => now;

            // The schedule asks once a minute, at any second of it.
            var due = new System.Collections.Generic.List<TimeOnly>();
            // The loop checks 30 seconds into each minute, from 12:00:30 to 19:59:30. The recorded
            // time takes those 30 seconds off again to give the whole minute.
            for (now = new DateTime(2024, 12, 21, 12, 0, 30, DateTimeKind.Utc); now.Hour < 20; now = now.AddMinutes(1))
            {
                if (sun.SunEventDue("DuskTime", 7))
                {
                    due.Add(TimeOnly.FromDateTime(now.AddSeconds(-30)));
                }
            }
            // Only one minute fires: dusk plus the 7-minute offset, with no repeat in the minutes
            // after it.
            Assert.Equal(new[] { sun.DuskTime.AddMinutes(7) }, due);
        }

        [Fact]
        public async Task MidnightSun_Tromso()
        {
            // At this latitude and time the test expects the Day phase, and no night or dusk time
            // at all.
            Sun sun = await StartSunAsync(69.65, 18.96, new DateTime(2024, 6, 21, 23, 0, 0, DateTimeKind.Utc));

            Assert.Equal((int)DayPhase.Day, sun.Mode.Mode);
            Assert.Equal(100, sun.Position);
            Assert.False(sun.SunTimeOccurs("NightTime"));
            Assert.False(sun.SunTimeOccurs("DuskTime"));
        }
    }
}
