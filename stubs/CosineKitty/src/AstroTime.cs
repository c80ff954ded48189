// Stands in for CosineKitty.AstroTime of the Astronomy Engine: a moment as days since J2000.
using System;

namespace CosineKitty
{
    /// <summary>
    /// A moment of time, as days of Universal Time since 2000-01-01 12:00 UTC (J2000).
    /// </summary>
    public class AstroTime
    {
        private static readonly DateTime Origin = new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc);

        /// <summary>Days since J2000, Universal Time.</summary>
        public readonly double ut;

        public AstroTime(double ut)
        {
            this.ut = ut;
        }

        /// <summary>A local DateTime is converted to UTC; an unspecified one is taken as UTC.</summary>
        public AstroTime(DateTime dateTime)
            : this(((dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime) - Origin).TotalDays)
        {
        }

        public AstroTime AddDays(double days)
        {
            return new AstroTime(ut + days);
        }

        public DateTime ToUtcDateTime()
        {
            return Origin.AddTicks((long)Math.Round(ut * TimeSpan.TicksPerDay));
        }

        public override string ToString()
        {
            return ToUtcDateTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }
    }
}
