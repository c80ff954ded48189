using System;

namespace DorroFen
{
    /// <summary>
    /// One solar day at a place, from the sun's lower culmination (solar midnight) to the next one,
    /// with its sun times and the starts of its phases. The phase starts are in order
    /// (Dawn &lt;= Day &lt;= Dusk &lt;= Night); a phase occurs when it lasts longer than an instant.
    /// </summary>
    public sealed record SolarDay
    {
        public DateTime SolarMidnight { get; init; }
        public DateTime SolarNoon { get; init; }
        public DateTime NextSolarMidnight { get; init; }

        public SunTime Sunrise { get; init; }
        public SunTime Sunset { get; init; }
        public SunTime GoldenHourMorningEnd { get; init; }
        public SunTime GoldenHourEveningStart { get; init; }

        /// <summary>The sun stays above the horizon the whole day.</summary>
        public bool IsPolarDay { get; init; }

        public DateTime DawnStart { get; init; }
        public DateTime DayStart { get; init; }
        public DateTime DuskStart { get; init; }
        public DateTime NightStart { get; init; }

        /// <summary>Start of the next day's Dawn, which ends this day's Night; null until linked (SunSchedule.Link).</summary>
        public DateTime? NextDawnStart { get; init; }

        public SunTime Dawn => Start(DayPhase.Dawn);
        public SunTime Day => Start(DayPhase.Day);
        public SunTime Dusk => Start(DayPhase.Dusk);
        public SunTime Night => Start(DayPhase.Night);

        public SunTime Start(DayPhase phase)
        {
            return new SunTime(Occurs(phase), StartOf(phase));
        }

        /// <summary>Whether the phase lasts a while this day. An unlinked day's Night ends at the next solar midnight.</summary>
        public bool Occurs(DayPhase phase)
        {
            return phase switch
            {
                DayPhase.Dawn => DawnStart < DayStart,
                DayPhase.Day => DayStart < DuskStart,
                DayPhase.Dusk => DuskStart < NightStart,
                _ => NightStart < (NextDawnStart ?? NextSolarMidnight),
            };
        }

        private DateTime StartOf(DayPhase phase)
        {
            return phase switch
            {
                DayPhase.Dawn => DawnStart,
                DayPhase.Day => DayStart,
                DayPhase.Dusk => DuskStart,
                _ => NightStart,
            };
        }
    }
}
