// Stands in for the .NET 6 System.DateOnly, which net48 lacks: a calendar date without a time,
// with only the members the project calls.
using System.Globalization;
using Newtonsoft.Json;

namespace System
{
    /// <summary>
    /// A date without a time of day, held as a DateTime at midnight.
    /// </summary>
    [Serializable]
    public readonly struct DateOnly : IEquatable<DateOnly>, IComparable<DateOnly>
    {
        private readonly DateTime _date;

        [JsonConstructor]
        public DateOnly(int year, int month, int day)
        {
            _date = new DateTime(year, month, day);
        }

        public int Year => _date.Year;
        public int Month => _date.Month;
        public int Day => _date.Day;
        public int DayOfYear => _date.DayOfYear;
        public DayOfWeek DayOfWeek => _date.DayOfWeek;

        /// <summary>The date of a date and time.</summary>
        public static DateOnly FromDateTime(DateTime dateTime)
        {
            return new DateOnly(dateTime.Year, dateTime.Month, dateTime.Day);
        }

        public DateOnly AddDays(int days) => FromDateTime(_date.AddDays(days));
        public DateOnly AddMonths(int months) => FromDateTime(_date.AddMonths(months));
        public DateOnly AddYears(int years) => FromDateTime(_date.AddYears(years));

        /// <summary>The date at the given time of day.</summary>
        public DateTime ToDateTime(TimeOnly time) => _date.AddTicks(time.Ticks);

        public string ToShortDateString() => _date.ToShortDateString();

        public override string ToString() => _date.ToString("d", CultureInfo.CurrentCulture);

        public bool Equals(DateOnly other) => _date == other._date;
        public override bool Equals(object obj) => obj is DateOnly other && Equals(other);
        public override int GetHashCode() => _date.GetHashCode();
        public int CompareTo(DateOnly other) => _date.CompareTo(other._date);

        public static bool operator ==(DateOnly left, DateOnly right) => left.Equals(right);
        public static bool operator !=(DateOnly left, DateOnly right) => !left.Equals(right);
        public static bool operator <(DateOnly left, DateOnly right) => left._date < right._date;
        public static bool operator >(DateOnly left, DateOnly right) => left._date > right._date;
        public static bool operator <=(DateOnly left, DateOnly right) => left._date <= right._date;
        public static bool operator >=(DateOnly left, DateOnly right) => left._date >= right._date;
    }
}
