/*
 * Recalculates every holiday in the list from the given day (today by default, with the time of
 * day dropped) and returns the first whose new Date is that day, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorroFen.TimeUtilities.Holidays
{
    public static class HolidayCalculator
    {
        public static Holiday? Calculate(List<Holiday> holidayList, DateTime? date = null)
        {
            var todayDate = DateTime.Now;
            if (date != null)
            {
                todayDate = (DateTime)date;
            }
            //Always calculates according to start date as day, month and year chosen by user
            var now = new DateTime(todayDate.Year, todayDate.Month, todayDate.Day);

            foreach (Holiday holiday in holidayList)
            {
                // Date is written on the list's own entries, so callers see the updated dates
                // afterwards.
                holiday.Calculate(now, holidayList);
            }
            
            return holidayList.FirstOrDefault(x => x.Date.DayOfYear == todayDate.DayOfYear && x.Date.Year == todayDate.Year);
        }
    }
}
