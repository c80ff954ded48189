using System;
using System.Linq;
using CosineKitty;

namespace DorroFen
{
    /// <summary>
    /// Works out the solar days of the Sun node. Dawn starts when the sun rises through 18° below
    /// the horizon (or at solar midnight when it never gets that deep); Day starts DayOffset
    /// minutes after sunrise; Dusk starts at sunset; Night starts NightOffset minutes after the sun
    /// sets through 18° below the horizon (or after solar midnight, the deepest point, when it
    /// never gets that deep). Day lies between Dawn and Dusk, Night between Dusk and the next Dawn.
    /// </summary>
    public static class SunSchedule
    {
        private const double NightAltitude = -18.0;
        private const double GoldenHourAltitude = 6.0;
        private const double RiseSetAltitude = -0.8333;

        /// <summary>The last solar midnight (lower culmination of the sun) at or before the time.</summary>
        public static DateTime SolarMidnightBefore(Observer observer, DateTime utc)
        {
            return Astronomy.SearchHourAngle(Body.Sun, observer, 12, new AstroTime(utc), -1).time.ToUtcDateTime();
        }

        /// <summary>The solar day starting at the given solar midnight.</summary>
        public static SolarDay Calculate(Observer observer, DateTime solarMidnight, int dayOffset, int nightOffset)
        {
            AstroTime midnight = new AstroTime(solarMidnight);
            AstroTime noon = Astronomy.SearchHourAngle(Body.Sun, observer, 0, midnight).time;
            AstroTime nextMidnight = Astronomy.SearchHourAngle(Body.Sun, observer, 12, noon).time;
            double morning = noon.ut - midnight.ut;
            double evening = nextMidnight.ut - noon.ut;

            DateTime noonUtc = noon.ToUtcDateTime();
            DateTime nextMidnightUtc = nextMidnight.ToUtcDateTime();
            double noonAltitude = Altitude(observer, noon);
            double midnightAltitude = Altitude(observer, midnight);
            double nextMidnightAltitude = Altitude(observer, nextMidnight);

            AstroTime rise = Astronomy.SearchAltitude(Body.Sun, observer, Direction.Rise, midnight, morning, RiseSetAltitude);
            AstroTime set = Astronomy.SearchAltitude(Body.Sun, observer, Direction.Set, noon, evening, RiseSetAltitude);
            bool polarDay = rise == null && set == null && noonAltitude > RiseSetAltitude;

            // Without sunrise the sun is up since midnight (polar day) or not at all (the day collapses to noon).
            SunTime sunrise = rise != null ? new SunTime(true, rise.ToUtcDateTime()) : new SunTime(false, midnightAltitude > RiseSetAltitude ? solarMidnight : noonUtc);
            SunTime sunset = set != null ? new SunTime(true, set.ToUtcDateTime()) : new SunTime(false, nextMidnightAltitude > RiseSetAltitude ? nextMidnightUtc : noonUtc);

            SunTime goldenMorningEnd = Crossing(observer, Direction.Rise, midnight, morning, GoldenHourAltitude, midnightAltitude, solarMidnight, noonUtc);
            SunTime goldenEveningStart = Crossing(observer, Direction.Set, noon, evening, GoldenHourAltitude, nextMidnightAltitude, nextMidnightUtc, noonUtc);
            SunTime astronomicalDawn = Crossing(observer, Direction.Rise, midnight, morning, NightAltitude, midnightAltitude, solarMidnight, noonUtc);
            SunTime astronomicalDusk = Crossing(observer, Direction.Set, noon, evening, NightAltitude, nextMidnightAltitude, nextMidnightUtc, noonUtc);

            DateTime dawn = astronomicalDawn.Utc;
            DateTime dusk = sunset.Utc;
            DateTime day = sunrise.Exists ? sunrise.Utc.AddMinutes(dayOffset) : sunrise.Utc;
            day = Clamp(day, dawn, dusk);

            // The night's base is the -18° crossing or, when the sun never gets that deep, the deepest
            // point; in a night that never ends (sun below -18° all day) it collapses to noon.
            bool nightEndless = !astronomicalDusk.Exists && astronomicalDusk.Utc == noonUtc;
            DateTime night = nightEndless ? noonUtc : astronomicalDusk.Utc.AddMinutes(nightOffset);
            if (night < dusk)
                night = dusk;

            return new SolarDay
            {
                SolarMidnight = solarMidnight,
                SolarNoon = noonUtc,
                NextSolarMidnight = nextMidnightUtc,
                Sunrise = sunrise,
                Sunset = sunset,
                GoldenHourMorningEnd = goldenMorningEnd,
                GoldenHourEveningStart = goldenEveningStart,
                IsPolarDay = polarDay,
                DawnStart = dawn,
                DayStart = day,
                DuskStart = dusk,
                NightStart = night,
            };
        }

        /// <summary>The day with its Night ended by the next day's Dawn (and started no later).</summary>
        public static SolarDay Link(SolarDay day, SolarDay next)
        {
            DateTime nextDawn = next.DawnStart;
            return day with
            {
                NextDawnStart = nextDawn,
                NightStart = day.NightStart > nextDawn ? Max(nextDawn, day.DuskStart) : day.NightStart,
            };
        }

        /// <summary>The day whose solar midnights enclose the time; today (days[1]) otherwise.</summary>
        public static SolarDay PublishedDay(DateTime utc, SolarDay[] days)
        {
            return days.FirstOrDefault(d => utc >= d.SolarMidnight && utc < d.NextSolarMidnight) ?? days[1];
        }

        /// <summary>
        /// The phase at the time: the last phase of yesterday and today that has started. A phase
        /// that lasts no time is passed over, since the next one starts at the same instant.
        /// </summary>
        public static DayPhase PhaseAt(DateTime utc, SolarDay yesterday, SolarDay today)
        {
            DayPhase phase = DayPhase.Night;
            foreach (SolarDay day in new[] { yesterday, today })
            {
                foreach (DayPhase candidate in new[] { DayPhase.Dawn, DayPhase.Day, DayPhase.Dusk, DayPhase.Night })
                {
                    if (day.Start(candidate).Utc <= utc)
                        phase = candidate;
                }
            }

            return phase;
        }

        /// <summary>
        /// Where the sun crosses the altitude in the search window; when it does not: the window's
        /// edge at midnight (the sun stays above the altitude there) or noon (it stays below).
        /// </summary>
        private static SunTime Crossing(Observer observer, Direction direction, AstroTime start, double days, double altitude, double altitudeAtEdge, DateTime edge, DateTime noon)
        {
            AstroTime found = Astronomy.SearchAltitude(Body.Sun, observer, direction, start, days, altitude);
            if (found != null)
                return new SunTime(true, found.ToUtcDateTime());

            return new SunTime(false, altitudeAtEdge > altitude ? edge : noon);
        }

        private static double Altitude(Observer observer, AstroTime time)
        {
            Equatorial equ = Astronomy.Equator(Body.Sun, time, observer, EquatorEpoch.OfDate, Aberration.Corrected);
            return Astronomy.Horizon(time, observer, equ.ra, equ.dec, Refraction.None).altitude;
        }

        private static DateTime Clamp(DateTime value, DateTime min, DateTime max)
        {
            return value < min ? min : value > max ? max : value;
        }

        private static DateTime Max(DateTime a, DateTime b)
        {
            return a > b ? a : b;
        }
    }
}
