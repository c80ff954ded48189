namespace DorroFen.TimeUtilities.Holidays
{
    /// <summary>
    /// Kinds of rule used to place a holiday in a given year.
    /// </summary>
    public enum HolidayType
    {
        /// <summary>
        ///     This day is a fixed day in the year, for example June 30th, 2015
        /// </summary>
        FixedDay,

        /// <summary>
        ///     This day is a fixed interval away from the other fixed day in another year, for example 50 days after Easter
        /// </summary>
        DaysAfterHoliday,

        /// <summary>
        ///     This day is Easter
        /// </summary>
        Easter,

        /// <summary>
        ///     This day is on or after a fixed date, for example January 15th or after 2010 - 1 - 15
        /// </summary>
        WeekdayOnOrAfter,

        /// <summary>
        ///     This day is on on or after a weekday (sunday, monday, tuesday etc) on or after a fixed day, 5, so it is: January
        ///     15th or after 2010 - 1 - 15 <see cref="WeekdayOnOrAfter" />
        /// </summary>
        DayOfWeekOnOrAfter,

        /// <summary>
        ///     The last full week of the month, this is the last week where there are seven days represented, so if we pass an
        ///     example in April then the last full week would end at 4/25 == 2010-04-25 - 2010-05-01
        /// </summary>
        LastFullWeekOfMonth,

        /// <summary>
        ///     WeekOfMonth Specifies a specific week within a month that this Day falls on
        /// </summary>
        WeekOfMonth
    }
}
