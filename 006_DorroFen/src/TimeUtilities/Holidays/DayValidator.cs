namespace DorroFen.TimeUtilities.Holidays
{
    /// <summary>A day of the month: 1 to 31.</summary>
    public class DayValidator : HolidayValidator
    {
        public DayValidator() : base(1, 31, "Day value should be from 1 to 31.")
        {
        }
    }
}
