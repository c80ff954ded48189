/*
 * Computes chart time windows for a ZoomLevel. TrimDateTime floors a time to the start of its
 * bucket, and GetNextTime advances one bucket. GetChartTimeRange combines them into a window whose
 * end is the bucket boundary at or after the given time. The returned end is one second before
 * that boundary, matching the second that the plot data EndLabel getters add back.
 */
using System;

namespace RenriLia.Tasks.Common.DataLogger
{
    public class Helper
    {
        /// <summary>
        /// Floors to the bucket start: All to 1 January, Year to the 1st of the month, Month and
        /// Week to midnight, Day to the whole hour, and Hour to a multiple of minuteRange. Seconds,
        /// milliseconds and Kind are dropped, and unknown levels return DateTime.MinValue.
        /// </summary>
        public static DateTime TrimDateTime(DateTime dtToTrim, ZoomLevel zoomLevel, int minuteRange = 1)
        {
            DateTime retVal;

            switch (zoomLevel)
            {
                case ZoomLevel.All:
                    retVal = new DateTime(dtToTrim.Year, 1, 1, 0, 0, 0);
                    break;

                case ZoomLevel.Year:
                    retVal = new DateTime(dtToTrim.Year, dtToTrim.Month, 1, 0, 0, 0);
                    break;

                case ZoomLevel.Month:
                    retVal = new DateTime(dtToTrim.Year, dtToTrim.Month, dtToTrim.Day, 0, 0, 0);
                    break;

                case ZoomLevel.Week:
                    retVal = new DateTime(dtToTrim.Year, dtToTrim.Month, dtToTrim.Day, 0, 0, 0);
                    break;

                case ZoomLevel.Day:
                    retVal = new DateTime(dtToTrim.Year, dtToTrim.Month, dtToTrim.Day, dtToTrim.Hour, 0, 0);
                    break;

                case ZoomLevel.Hour:
                    // Integer division rounds down: 10:47 with minuteRange 15 gives 47/15*15 = 45,
                    // so 10:45. A minuteRange of 60 or more gives minute 0, and 0 throws
                    // DivideByZeroException.
                    int roundedMinute = minuteRange >= 60 ? 0 : (dtToTrim.Minute / minuteRange * minuteRange);
                    retVal = new DateTime(dtToTrim.Year, dtToTrim.Month, dtToTrim.Day, dtToTrim.Hour, roundedMinute, 0);
                    break;

                default:
                    retVal = DateTime.MinValue;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Steps one bucket forward: minuteRange minutes for Hour, then an hour, a day, a day, a
        /// month or a year for Day, Week, Month, Year and All. Other levels return endTime
        /// unchanged.
        /// </summary>
        public static DateTime GetNextTime(DateTime endTime, ZoomLevel zoomLevel, int minuteRange = 1)
        {
            DateTime retVal = endTime;
            switch (zoomLevel)
            {
                case ZoomLevel.Hour:
                    retVal = retVal.AddMinutes(minuteRange);
                    break;

                case ZoomLevel.Day:
                    retVal = retVal.AddHours(1);
                    break;

                case ZoomLevel.Week:
                    retVal = retVal.AddDays(1);
                    break;

                case ZoomLevel.Month:
                    retVal = retVal.AddDays(1);
                    break;

                case ZoomLevel.Year:
                    retVal = retVal.AddMonths(1);
                    break;

                case ZoomLevel.All:
                    retVal = retVal.AddYears(1);
                    break;
            }

            return retVal;
        }


        /// <summary>
        /// The end is time itself when time already sits exactly on a bucket start, otherwise the
        /// next bucket start. The start is one hour, day, week, month, year or five years before
        /// that end. For example, Hour with minuteRange 15 at 10:47 trims to 10:45, ends at 11:00
        /// and starts at 10:00. Week windows end at the coming midnight and cover the seven days
        /// before it, with no alignment to a weekday.
        /// </summary>
        public static void GetChartTimeRange(DateTime time, ZoomLevel zoomLevel, int minuteRange, out DateTime startTime, out DateTime endTime)
        {
            DateTime trimmed;

            switch (zoomLevel)
            {
                case ZoomLevel.Hour:
                    trimmed = TrimDateTime(time, zoomLevel, minuteRange);

                    // The comparison uses full ticks, so a time even a millisecond past a boundary
                    // moves the end to the next bucket.
                    endTime = (time == trimmed) ? trimmed : GetNextTime(trimmed, zoomLevel, minuteRange);

                    startTime = endTime.AddHours(-1);
                    break;

                case ZoomLevel.Day:
                    trimmed = TrimDateTime(time, zoomLevel, minuteRange);

                    endTime = (time == trimmed) ? trimmed : GetNextTime(trimmed, zoomLevel, minuteRange);
                    startTime = endTime.AddDays(-1);
                    break;

                case ZoomLevel.Week:
                    trimmed = TrimDateTime(time, zoomLevel, minuteRange);

                    endTime = (time == trimmed) ? trimmed : GetNextTime(trimmed, zoomLevel, minuteRange);
                    startTime = endTime.AddDays(-7);
                    break;

                case ZoomLevel.Month:
                    trimmed = TrimDateTime(time, zoomLevel, minuteRange);

                    endTime = (time == trimmed) ? trimmed : GetNextTime(trimmed, zoomLevel, minuteRange);
                    startTime = endTime.AddMonths(-1);
                    break;

                case ZoomLevel.Year:
                    trimmed = TrimDateTime(time, zoomLevel, minuteRange);

                    endTime = (time == trimmed) ? trimmed : GetNextTime(trimmed, zoomLevel, minuteRange);
                    startTime = endTime.AddYears(-1);
                    break;

                case ZoomLevel.All:
                    trimmed = TrimDateTime(time, zoomLevel, minuteRange);

                    endTime = (time == trimmed) ? trimmed : GetNextTime(trimmed, zoomLevel, minuteRange);
                    startTime = endTime.AddYears(-5);
                    break;

                default:
                    startTime = time;
                    endTime = time;
                    break;
            }

            // Pulls the end one second before the boundary to make it inclusive, so 11:00 becomes
            // 10:59:59. For an unknown level, start stays at time and end falls one second
            // earlier.
            endTime = endTime.AddSeconds(-1);
        }

    }
}
