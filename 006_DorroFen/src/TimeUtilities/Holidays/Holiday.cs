/*
 * Computes the next date, on or after a given start date, for a configurable holiday rule and
 * stores it in Date. Each rule kind has its own group of settings, tagged with its HolidayType,
 * and its own Holiday…Calculate method, and Calculate switches on Type to pick one. The rules
 * share helpers that find the wanted month at or after the start month, step forward to a weekday,
 * and retry from a later month or year when the date found is before the start. A DaysAfterHoliday
 * rule looks up another holiday in the passed list by Name and calculates a copy of it first.
 */
using BOSCommon;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.ValueTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace DorroFen.TimeUtilities.Holidays
{	   
    [Serializable()]
	public class Holiday : GenericObject
    {
        public Holiday()
        {
            Initialize();
        }

        public Holiday(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            
        }

        /// <summary>
        /// Gives every rule's settings in-range defaults (month 1, day 1, Sunday, a step of one),
        /// so whichever Type is picked starts from usable values. Date stays DateTime.MinValue
        /// until a Calculate call replaces it.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Name = "Holiday Name";
            Date = DateTime.MinValue;
            Month = 1;
            Day = 1;
            DayOfWeek = DayOfWeek.Sunday;
            HolidayName = "";
            DaysAfterHoliday = 1;
            Month2 = 1;
            Day2 = 1;
            EveryXYears = false;
            XYears = 1;
            StartYear = 1;
            Month3 = 1;
            DayOfWeek3 = DayOfWeek.Sunday;
            Month4 = 1;
            Day4 = 1;
            Month5 = 1;
            WeekOfMonth = 1;
            DayOfWeek5 = DayOfWeek.Sunday;
        }

        [SettingInfo(DisplayName = "Name", Category = "\tGeneral")]
        public string Name { get; set; }
        [SettingInfo(DisplayName = "Holiday Type", Category = "\tGeneral")]
        public HolidayType Type { get; set; }

        /// <summary>
        /// Date in the current culture's short date format; before any calculation this is
        /// DateTime.MinValue's date.
        /// </summary>
        public string DateString
        {
            get
            {
                return Date.ToShortDateString();
            }
        }

        [SettingInfo(Hidden = true)]
        public DateTime Date { get; set; }

        public string Description
        {
            get
            {
                return Type.ToString();
            }
        }

        // DayOfWeekOnOrAfter
        [SettingInfo(DisplayName = "Month", Validator = "DorroFen.TimeUtilities.Holidays.MonthValidator, DorroFen", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.DayOfWeekOnOrAfter, Category = "Settings")]
        public int Month { get; set; }
        [SettingInfo(DisplayName = "Day", Validator = "DorroFen.TimeUtilities.Holidays.DayValidator, DorroFen", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.DayOfWeekOnOrAfter, Category = "Settings")]
        public int Day { get; set; }
        [SettingInfo(DisplayName = "Day of Week", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.DayOfWeekOnOrAfter, Category = "Settings")]
        public DayOfWeek DayOfWeek { get; set; }

        public void HolidayDayOfWeekOnOrAfterCalculate(DateTime startingDate)
        {
            var dow = (int)DayOfWeek;
            // An enum field can hold any int, so the cast weekday is checked to be 0 (Sunday)
            // through 6 (Saturday) before it is used.
            if (dow > 6 || dow < 0)
            {
                throw new Exception("DOW is greater than 6");
            }

            var m = Month;
            var d = Day;

            Date = GetDateByWeekdayOnOrAfter(dow, m, d, startingDate);
        }


        // DaysAfterHoliday
        [SettingInfo(DisplayName = "Holiday Name", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.DaysAfterHoliday, Category = "Settings")]
        public string HolidayName { get; set;}

        [SettingInfo(DisplayName = "Days after Holiday", Validator = "General.DaysAfterHolidayValidator", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.DaysAfterHoliday, Category = "Settings")]
        public int DaysAfterHoliday { get; set; }


        /// <summary>
        /// Leaves Date unchanged when no holiday in the list has a Name equal to HolidayName; if
        /// several share that name, the first one wins.
        /// </summary>
        public void HolidayDaysAfterHolidayCalculate(DateTime startingDate, List<Holiday> holidays)
        {
            var parentObj = holidays.FirstOrDefault(x => x.Name == HolidayName);
            if (parentObj != null)
            {
                // The holiday's occurrence this day follows, so e.g. Easter Monday is a holiday on that Monday too.
                Holiday parent = (Holiday)parentObj.Clone();
                // With DaysAfterHoliday = 1 and a start of 2024-04-01, the parent is calculated
                // from 2024-03-31 and yields Easter 2024-03-31, so Date becomes 2024-04-01. From
                // the unshifted start it would skip to Easter 2025 and give 2025-04-21. Passing
                // holidays along lets the parent itself be a DaysAfterHoliday rule.
                parent.Calculate(startingDate.AddDays(-DaysAfterHoliday), holidays);
                Date = parent.Date.AddDays(DaysAfterHoliday);
            }
        }

        /// <summary>
        /// Easter always falls in March or April, so from May onward the search starts in the next
        /// year. Easter still steps a year forward if the date is before the start. From 2024-05-10
        /// this yields 2025-04-20. From 2024-04-15 the 2024 date (03-31) is too early, so it
        /// recurses to 2025.
        /// </summary>
        public void HolidayEasterCalculate(DateTime startingDate)
        {
            var first = GetFirstDayOfMonth(startingDate);
            int year = first.Year;
            if (first.Month > 4)
            {
                year++;
            }

            Date = Easter(year, startingDate);
        }

        /// <summary>
        /// Gregorian computus in integer arithmetic, where n is the month (3 or 4) and p the day.
        /// For 2024: a = 10, b = 20, c = 24, h = 4, l = 5, m = 0, so n = 123 / 31 = 3 and p = 123 %
        /// 31 + 1 = 31, giving 31 March.
        /// </summary>
        private DateTime Easter(int y, DateTime startingDate)
        {
            int a = y % 19;
            int b = y / 100;
            int c = y % 100;
            int d = b / 4;
            int e = b % 4;
            int f = (b + 8) / 25;
            int g = (b - f + 1) / 3;
            int h = (19 * a + b - d - g + 15) % 30;
            int i = c / 4;
            int k = c % 4;
            int l = (32 + 2 * e + 2 * i - h - k) % 7;
            int m = (a + 11 * h + 22 * l) / 451;
            int n = (h + l - 7 * m + 114) / 31;
            int p = (h + l - 7 * m + 114) % 31 + 1;

            var date =  new DateTime(y, n, p);

            if (date < startingDate)
            {
                return Easter(y + 1, startingDate);
            }

            return date;
        }


        // FixedDay
        [SettingInfo(DisplayName = "Month", Validator = "DorroFen.TimeUtilities.Holidays.MonthValidator, DorroFen", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.FixedDay, Category = "Settings")]
        public int Month2 { get; set; }
        [SettingInfo(DisplayName = "Day", Validator = "DorroFen.TimeUtilities.Holidays.DayValidator, DorroFen", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.FixedDay, Category = "Settings")]
        public int Day2 { get; set; }

        [SettingInfo(DisplayName = "Every X Years", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.FixedDay, Category = "Settings")]
        public bool EveryXYears { get; set; }

        [SettingInfo(DisplayName = "X Years", Validator = "DorroFen.TimeUtilities.Holidays.FixedDayXYearsValidator, DorroFen", Category = "Settings", FilterPropertyName = "EveryXYearsFilter", FilterPropertyValue = true)]
        public int XYears { get; set; }

        [SettingInfo(DisplayName = "Start Year", Validator = "DorroFen.TimeUtilities.Holidays.FixedDateStartYearValidator, DorroFen", Category = "Settings", FilterPropertyName = "EveryXYearsFilter", FilterPropertyValue = true)]
        public int StartYear { get; set; }

        /// <summary>
        /// True only for FixedDay holidays with EveryXYears set; the XYears and StartYear settings
        /// name this property as their filter.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool EveryXYearsFilter
        {
            get 
            {
                return Type == HolidayType.FixedDay && EveryXYears;
            }
        }

        /// <summary>
        /// Builds the date in the start year. If month and day do not parse as a date in that year
        /// (for example 29 February in a non-leap year), Date keeps its previous value.
        /// </summary>
        public void HolidayFixedDayCalculate(DateTime startingDate)
        {
            var m = Month2;
            var d = Day2;

            DateTime date;
            if (!DateTime.TryParse($"{startingDate.Year}-{m}-{d}", out date))
            {
                return;
            }

            if (date < startingDate)
            {
                date = date.AddYears(1);
            }

            // Walks StartYear, StartYear + XYears, … to the first year whose same month and day is
            // not before date. XYears must be positive, or the loop never ends. With StartYear
            // 2020, XYears 4 and date 2025-07-01, it passes 2020 and 2024 and stops at 2028-07-01.
            if (EveryXYears)
            {
                var year = StartYear;
                while(date > new DateTime(year, date.Month, date.Day))
                {
                    year += XYears;
                }

                Date = new DateTime(year, date.Month, date.Day);
            }
            else
            {
                Date = date;
            }
        }

        // LastFullWeekOfMonth
        [SettingInfo(DisplayName = "Month", Validator = "DorroFen.TimeUtilities.Holidays.MonthValidator, DorroFen", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.LastFullWeekOfMonth, Category = "Settings")]
        public int Month3 { get; set; }

        [SettingInfo(DisplayName = "Day of Week", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.LastFullWeekOfMonth, Category = "Settings")]
        public DayOfWeek DayOfWeek3 { get; set; }

        /// <summary>
        /// Finds the last DayOfWeek3 in Month3 by asking for the fifth occurrence, which falls back
        /// to the fourth. It keeps that date only if the Sunday-to-Saturday week holding it ends
        /// inside the month; otherwise it takes the week before.
        /// </summary>
        public void HolidayLastFullWeekOfMonthCalculate(DateTime startingDate)
        {
            var m = Month3;
            var dw = (int)DayOfWeek3;

            var date = GetDateByMonthWeekWeekday(m, 5, dw, startingDate);

            // 6 - dw is the distance to that week's Saturday. For May 2024 and Monday, the last
            // Monday is 27 May and five days later is 1 June. So Date becomes 20 May, whose week
            // of 19–25 May lies fully in May.
            Date = date.AddDays(6 - dw).Month == m? date : date.AddDays(-7);

            // Stepping back a week can land before the start, so the search repeats from the first
            // day of the month after startingDate.
            if (Date < startingDate)
            {
                HolidayLastFullWeekOfMonthCalculate(GetFirstDayOfMonth(startingDate).AddMonths(1));
            }
        }

        // WeekdayOnOrAfter
        [SettingInfo(DisplayName = "Month", Validator = "DorroFen.TimeUtilities.Holidays.MonthValidator, DorroFen", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.WeekdayOnOrAfter, Category = "Settings")]
        public int Month4 { get; set; }
        [SettingInfo(DisplayName = "Day", Validator = "DorroFen.TimeUtilities.Holidays.DayValidator, DorroFen", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.WeekdayOnOrAfter, Category = "Settings")]
        public int Day4 { get; set; }

        /// <summary>
        /// Unlike FixedDay, an impossible month and day here makes the DateTime constructor throw
        /// rather than being skipped.
        /// </summary>
        public void HolidayWeekdayOnOrAfterCalculate(DateTime startingDate)
        {
            var m = Month4;
            var d = Day4;

            var date = new DateTime(startingDate.Year, m, d);

            if (date < startingDate)
            {
                date = date.AddYears(1);
            }

            // Pushes a Saturday or Sunday to the following Monday; 4 July 2026, a Saturday,
            // becomes 6 July.
            while (date.DayOfWeek.Equals(DayOfWeek.Saturday) || date.DayOfWeek.Equals(DayOfWeek.Sunday))
            {
                date = date.AddDays(1);
            }

            Date = date;
        }

        // WeekOfMonth
        [SettingInfo(DisplayName = "Month", Validator = "DorroFen.TimeUtilities.Holidays.MonthValidator, DorroFen", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.WeekOfMonth, Category = "Settings")]
        public int Month5 { get; set; }
        [SettingInfo(DisplayName = "Week of Month", Validator = "DorroFen.TimeUtilities.Holidays.WeekOfMonthValidator, DorroFen", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.WeekOfMonth, Category = "Settings")]
        public int WeekOfMonth { get; set; }
        [SettingInfo(DisplayName = "Day of Week", FilterPropertyName = "Type", FilterPropertyValue = HolidayType.WeekOfMonth, Category = "Settings")]
        public DayOfWeek DayOfWeek5 { get; set; }

        public void HolidayWeekOfMonthCalculate(DateTime startingDate)
        {
            var m = Month5;
            var wom = WeekOfMonth;
            var dow = (int)DayOfWeek5;

            Date = GetDateByMonthWeekWeekday(m, wom, dow, startingDate);
        }

        /// <summary>
        /// Dispatches on Type and passes holidays only to the DaysAfterHoliday rule; a Type that
        /// matches no case leaves Date unchanged.
        /// </summary>
        public void Calculate(DateTime startingDate, List<Holiday> holidays)
        {
            switch(Type)
            {
                case HolidayType.DayOfWeekOnOrAfter:
                    HolidayDayOfWeekOnOrAfterCalculate(startingDate);
                    break;
                case HolidayType.DaysAfterHoliday:
                    HolidayDaysAfterHolidayCalculate(startingDate, holidays);
                    break;
                case HolidayType.Easter:
                    HolidayEasterCalculate(startingDate);
                    break;
                case HolidayType.FixedDay:
                    HolidayFixedDayCalculate(startingDate);
                    break;
                case HolidayType.LastFullWeekOfMonth:
                    HolidayLastFullWeekOfMonthCalculate(startingDate);
                    break;
                case HolidayType.WeekdayOnOrAfter:
                    HolidayWeekdayOnOrAfterCalculate(startingDate);
                    break;
                case HolidayType.WeekOfMonth:
                    HolidayWeekOfMonthCalculate(startingDate);
                    break;
            }
        }

        /// <summary>
        /// Moves to month m at or after the start month, so m must be 1–12 for the loop to end. It
        /// then adds d - 1 days, which can spill into the next month for a large d, and walks
        /// forward at most six days to the weekday. From 2023-06-15 with m = 11, d = 1 and
        /// Thursday, it gives 2023-11-02. From 2023-11-10 that date is too early, so it retries
        /// from 2023-12-10 and gives 2024-11-07.
        /// </summary>
        public DateTime GetDateByWeekdayOnOrAfter(int weekday, int m, int d, DateTime startDate)
        {
            // first we have to move to the right month
            var dt = GetFirstDayOfMonth(startDate);
            while (dt.Month != m)
            {
                dt = dt.AddMonths(1);
            }

            dt = dt.AddDays(d - 1);
            while (weekday != (int)dt.DayOfWeek)
            {
                dt = dt.AddDays(1);
            }

            if (dt < startDate)
            {
                return GetDateByWeekdayOnOrAfter(weekday, m, d, startDate.AddMonths(1));
            }
            return dt;
        }

        /// <summary>
        /// Returns the given occurrence of a weekday in the month, searching at or after the start
        /// month, and week must be at least 1. A week past the month's last occurrence falls back
        /// one week, so week 5 means the last occurrence.
        /// </summary>
        public DateTime GetDateByMonthWeekWeekday(int month, int week, int weekday, DateTime startDate)
        {
            DateTime dt = GetFirstDayOfMonth(startDate);
            while (dt.Month != month)
            {
                dt = dt.AddMonths(1);
            }

            while ((int)dt.DayOfWeek != weekday)
            {
                dt = dt.AddDays(1);
            }

            DateTime result;
            // adjust for weekOfMonth
            if (week == 1)
            {
                result = dt;
            }
            else
            {
                // Counts (week - 1) weeks after the first occurrence. For November 2024 and
                // Thursday, the first is the 7th. Week 4 gives 28, and week 5 gives 35, which
                // exceeds 30 and drops back to 28.
                int weeks = (week * 7) - 7;
                int day = dt.Day + weeks;
                if (day > DateTime.DaysInMonth(dt.Year, dt.Month))
                {
                    day = day - 7;
                }

                result = new DateTime(dt.Year, dt.Month, day);
            }

            // A result before the start date is retried from the first day of the following month.
            if (result >= startDate)
            {
                return result;
            }
            return GetDateByMonthWeekWeekday(month, week, weekday, GetFirstDayOfMonth(startDate).AddMonths(1));
        }

        /// <summary>
        /// Drops the day and any time of day, keeping only the year and month.
        /// </summary>
        public DateTime GetFirstDayOfMonth(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1);
        }
    }
}
