namespace DorroFen.TimeUtilities.Holidays
{
    /// <summary>A week of the month: 1 to 5 (5 is the last).</summary>
    public class WeekOfMonthValidator : HolidayValidator
    {
        public WeekOfMonthValidator() : base(1, 5, "Week of month value should be from 1 to 5.")
        {
        }
    }
}
