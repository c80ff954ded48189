// Stands in for the .NET 6 System.TimeOnly, which net48 lacks: a time of day (00:00 to 23:59:59.9999999),
// with only the members the project calls.
using System.Globalization;
using Newtonsoft.Json;

namespace System
{
    /// <summary>
    /// Time of day without a date, held as ticks since midnight.
    /// </summary>
    [Serializable]
    public readonly struct TimeOnly : IEquatable<TimeOnly>, IComparable<TimeOnly>
    {
        private readonly long _ticks;

        public TimeOnly(int hour, int minute) : this(hour, minute, 0)
        {
        }

        public TimeOnly(int hour, int minute, int second) : this(new TimeSpan(hour, minute, second).Ticks)
        {
            if ((uint)hour > 23 || (uint)minute > 59 || (uint)second > 59)
                throw new ArgumentOutOfRangeException(nameof(hour), "Not a time of day.");
        }

        /// <summary>Also the constructor JSON reads a TimeOnly back with (its Ticks).</summary>
        [JsonConstructor]
        public TimeOnly(long ticks)
        {
            if ((ulong)ticks >= TimeSpan.TicksPerDay)
                throw new ArgumentOutOfRangeException(nameof(ticks), "Not a time of day.");
            _ticks = ticks;
        }

        public int Hour => (int)(_ticks / TimeSpan.TicksPerHour);
        public int Minute => (int)(_ticks / TimeSpan.TicksPerMinute % 60);
        public int Second => (int)(_ticks / TimeSpan.TicksPerSecond % 60);
        public long Ticks => _ticks;

        /// <summary>The time of day of a date and time.</summary>
        public static TimeOnly FromDateTime(DateTime dateTime) => new TimeOnly(dateTime.TimeOfDay.Ticks);

        /// <summary>Throws outside [0, 24 h).</summary>
        public static TimeOnly FromTimeSpan(TimeSpan timeSpan) => new TimeOnly(timeSpan.Ticks);

        /// <summary>Adds minutes, wrapping around midnight.</summary>
        public TimeOnly AddMinutes(double value)
        {
            long ticks = (_ticks + (long)(value * TimeSpan.TicksPerMinute)) % TimeSpan.TicksPerDay;
            return new TimeOnly(ticks < 0 ? ticks + TimeSpan.TicksPerDay : ticks);
        }

        public TimeSpan ToTimeSpan() => new TimeSpan(_ticks);

        public bool Equals(TimeOnly other) => _ticks == other._ticks;
        public override bool Equals(object obj) => obj is TimeOnly other && Equals(other);
        public override int GetHashCode() => _ticks.GetHashCode();
        public int CompareTo(TimeOnly other) => _ticks.CompareTo(other._ticks);

        public static bool operator ==(TimeOnly left, TimeOnly right) => left._ticks == right._ticks;
        public static bool operator !=(TimeOnly left, TimeOnly right) => left._ticks != right._ticks;
        public static bool operator <(TimeOnly left, TimeOnly right) => left._ticks < right._ticks;
        public static bool operator >(TimeOnly left, TimeOnly right) => left._ticks > right._ticks;
        public static bool operator <=(TimeOnly left, TimeOnly right) => left._ticks <= right._ticks;
        public static bool operator >=(TimeOnly left, TimeOnly right) => left._ticks >= right._ticks;

        /// <summary>Short time pattern of the current culture, as .NET's TimeOnly.</summary>
        public override string ToString() => DateTime.MinValue.AddTicks(_ticks).ToString("t", CultureInfo.CurrentCulture);
    }
}
