namespace DorroFen.TimeUtilities.Holidays
{
    /// <summary>Every how many years a fixed day comes: 1 to 100.</summary>
    public class FixedDayXYearsValidator : HolidayValidator
    {
        public FixedDayXYearsValidator() : base(1, 100, "Value should be from 1 to 100.")
        {
        }
    }
}
