/*
 * Shapes a counter series for JSON: values with numeric times, range bounds, and min, max, sum,
 * total and average values, plus the write interval. The DateTime fields and ViewType are not
 * serialized and only feed StartLabel, EndLabel and Labels. Unlike AnalogPlotDataJS, Labels gives
 * one label per bucket rather than per boundary. EndLabel also steps back one period in the week,
 * month and year views so its label falls inside the range. Set StartTimeDT, EndTimeDT, ViewType
 * and, for minute views, WriteInterval before reading labels; month labels also need Values
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Serialization;

namespace RenriLia.Tasks.Common.DataLogger
{
    [Serializable]
    public class CounterPlotDataJS
    {
        public List<double> Values { get; set; }
        public List<long> Times { get; set; }
        [JsonIgnore]
        public List<DateTime> Dates { get; set; }

        [JsonIgnore]
        public DateTime StartTimeDT { get; set; }
        [JsonIgnore]
        public DateTime EndTimeDT { get; set; }
        [JsonIgnore]
        public int ViewType { get; set; }

        /// <summary>
        /// Formats like the analog version: time and date on two lines for ViewType 0 and 1, a
        /// short date for 2, the invariant abbreviated month and year for 3, the year for 4, empty
        /// for 5 and null otherwise.
        /// </summary>
        public string StartLabel
        {
            get
            {
                var startTime = StartTimeDT;
                switch (ViewType)
                {
                    case 0:
                    case 1:
                        // for minutes/hours
                        return startTime.ToString("HH:mm") + "\n" + startTime.ToShortDateString();
                    case 2:
                        // for week
                        return startTime.ToShortDateString();
                    case 3:
                        // month
                        return $"{CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(startTime.Month)} {startTime.Year}";
                    case 4:
                        // year
                        return startTime.Year.ToString();
                    case 5:
                        // all
                        return "";

                }

                return null;
            }
        }

        public string EndLabel
        {
            get
            {
                // Adding a second moves an end such as 23:59:59 onto the next boundary. The week,
                // month and year cases then step back a day or a month: a week ending Sunday
                // 23:59:59 shows Sunday's date, and a year ending 31 December 23:59:59 shows that
                // year, not the next.
                var endTime = EndTimeDT.AddSeconds(1);
                switch (ViewType)
                {
                    case 0:
                    case 1:
                        // for minutes/hours
                        return endTime.ToString("HH:mm") + "\n" + endTime.ToShortDateString();
                    case 2:
                        // for week
                        endTime = endTime.AddDays(-1);
                        return endTime.ToShortDateString();
                    case 3:
                        // month
                        endTime = endTime.AddDays(-1);
                        return $"{CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(endTime.Month)} {endTime.Year}";
                    case 4:
                        // year
                        endTime = endTime.AddMonths(-1);
                        return endTime.Year.ToString();
                    case 5:
                        // all
                        return "";

                }

                return null;
            }
        }

        /// <summary>
        /// Gives one label per bucket from StartTimeDT: 60/WriteInterval minutes, 24 hours, 7 day
        /// names, one day number per entry in Values, 12 month names or 5 years. Any other ViewType
        /// gives an empty list.
        /// </summary>
        public List<string> Labels
        {
            get
            {
                List<string> l = new List<string>();
                var currTime = StartTimeDT;
                int i = 0;
                switch (ViewType)
                {
                    case 0: // minutes
                        // Treats a WriteInterval below 1 as 1, so the division and the minute step
                        // below stay positive.
                        var writeInterval = WriteInterval < 1 ? 1 : WriteInterval;

                        // Integer division: 15 gives 4 labels (:00, :15, :30, :45), 7 gives 8
                        // labels (:00 to :49), and any interval above 60 gives none.
                        int count = 60 / writeInterval;

                        for (i = 0; i < count; i++)
                        {
                            if (writeInterval == 1)
                            {
                                l.Add(currTime.ToString("HH:mm"));
                            }
                            else
                            {
                                l.Add(currTime.ToString("HH:mm"));
                            }
                            currTime = currTime.AddMinutes(writeInterval);
                        }
                        break;
                    case 1: // hours                        
                        for (i = 0; i < 24; i++)
                        {
                            l.Add(currTime.ToString("HH:mm"));
                            currTime = currTime.AddHours(1);

                        }
                        break;
                    case 2: // week
                        for (i = 0; i < 7; i++)
                        {
                            string s = CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedDayName(currTime.DayOfWeek);
                            l.Add(s);
                            currTime = currTime.AddDays(1);
                        }
                        break;
                    case 3: // month
                        // show actual labels, not full
                        for (i = 0; i < Values.Count; i++)
                        {
                            // The count follows Values.Count, not the span up to EndTimeDT. With
                            // 30 values from the 1st the labels run 1 to 30, and extra values roll
                            // the day numbers into the next month.
                            l.Add(currTime.Day.ToString());
                            currTime = currTime.AddDays(1);
                        }
                        break;
                    case 4: // year
                        for (i = 0; i < 12; i++)
                        {
                            string s = CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(currTime.Month);
                            l.Add(s);
                            currTime = currTime.AddMonths(1);
                        }
                        break;
                    case 5:
                        for (i = 0; i < 5; i++)
                        {
                            l.Add(currTime.Year.ToString());
                            currTime = currTime.AddYears(1);
                        }
                        break;
                }

                return l;
            }
        }

        public long StartTime { get; set; }
        public long EndTime { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double SumValue { get; set; }
        public double TotalValue { get; set; } = 0;
        public double AvgValue { get; set; }
        /// <summary>
        /// Minutes per bucket in the minute view; it defaults to 1, is serialized, and only
        /// ViewType 0 reads it.
        /// </summary>
        public int WriteInterval { get; set; } = 1;

        public CounterPlotDataJS()
        {
            Values = new List<double>();
            Times = new List<long>();
            Dates = new List<DateTime>();
        }
    }
}
