/*
 * Shapes an analog series for JSON: values with numeric times, range bounds, and min, max, average
 * and current values. The DateTime fields and ViewType are excluded from serialization and only
 * drive the computed StartLabel, EndLabel and Labels strings. ViewType picks one of six layouts, 0
 * to 5, whose labels step by minute, hour, day, day, month and year. StartTimeDT, EndTimeDT and
 * ViewType must be set before the labels are read; otherwise the labels are built from
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Serialization;

namespace RenriLia.Tasks.Common.DataLogger
{
    [Serializable]
    public class AnalogPlotDataJS
    {
        public List<double> Values { get; set; }
        public List<long> Times { get; set; }
        public long StartTime { get; set; }
        public long EndTime { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double AverageValue { get; set; }
        public double CurrentValue { get; set; }
        [JsonIgnore]
        public List<DateTime> Dates { get; set; }

        [JsonIgnore]
        public DateTime StartTimeDT { get; set; }
        [JsonIgnore]
        public DateTime EndTimeDT { get; set; }
        /// <summary>
        /// Read only by the label getters; a value outside 0 to 5 makes StartLabel and EndLabel
        /// null and Labels an empty list.
        /// </summary>
        [JsonIgnore]
        public int ViewType { get; set; }

        /// <summary>
        /// Formats StartTimeDT by ViewType; views 0 and 1 put the time and the date on two lines.
        /// ToShortDateString follows the current culture, while month names always come from the
        /// invariant culture.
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
                // Adding one second moves an end time ending in :59 seconds, like those
                // Helper.GetChartTimeRange returns, back onto its boundary; for example, 14:59:59
                // becomes 15:00.
                var endTime = EndTimeDT.AddSeconds(1);
                switch (ViewType)
                {
                    case 0:
                    case 1:
                        // for minutes/hours
                        return endTime.ToString("HH:mm") + "\n" + endTime.ToShortDateString();
                    case 2:
                        // for week
                        return endTime.ToShortDateString();
                    case 3:
                        // month
                        return $"{CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(endTime.Month)} {endTime.Year}";
                    case 4:
                        // year
                        return endTime.Year.ToString();
                    case 5:
                        // all
                        return "";

                }

                return null;
            }
        }

        /// <summary>
        /// Builds axis labels starting at StartTimeDT with one label per boundary, so both ends of
        /// the range get one: 61 minutes, 25 hours, 8 day names, 13 month names or 6 years. For
        /// example, ViewType 1 from 10:00 gives 10:00 through 10:00 on the next day.
        /// </summary>
        public List<string> Labels
        {
            get
            {
                List<string> l = new List<string>();
                var currTime = StartTimeDT;
                int i = 0;

                if (ViewType == 0)
                {
                    for (i = 0; i < 61; i++)
                    {
                        l.Add(currTime.ToString("HH:mm"));
                        currTime = currTime.AddMinutes(1);
                    }
                }
                else if (ViewType == 1)
                {
                    for (i = 0; i < 25; i++)
                    {
                        l.Add(currTime.ToString("HH:mm"));
                        currTime = currTime.AddHours(1);
                    }
                }
                else if (ViewType == 2)
                {
                    for (i = 0; i < 8; i++)
                    {
                        string s = CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedDayName(currTime.DayOfWeek);
                        l.Add(s);
                        currTime = currTime.AddDays(1);
                    }
                }
                else if (ViewType == 3)
                {
                    // month
                    // show actual labels, not full days
                    while (currTime <= EndTimeDT)
                    {
                        // Adds one day number while currTime is at or before EndTimeDT. A range
                        // from 1 March 00:00 to 31 March 23:59:59 therefore yields 1 through 31
                        // and stops before 1 April.
                        l.Add(currTime.Day.ToString());
                        currTime = currTime.AddDays(1);
                    }
                }
                else if (ViewType == 4)
                {
                    for (i = 0; i < 13; i++)
                    {
                        string s = CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(currTime.Month);
                        l.Add(s);
                        currTime = currTime.AddMonths(1);
                    }
                }
                else if (ViewType == 5)
                {
                    for (i = 0; i < 6; i++)
                    {
                        l.Add(currTime.Year.ToString());
                        currTime = currTime.AddYears(1);
                    }
                }

                return l;
            }
        }

        /// <summary>
        /// The three lists start empty, the statistics stay zero and the DateTime fields stay
        /// DateTime.MinValue until a caller sets them.
        /// </summary>
        public AnalogPlotDataJS()
        {
            Values = new List<double>();
            Times = new List<long>();
            Dates = new List<DateTime>();
        }
    }
}
