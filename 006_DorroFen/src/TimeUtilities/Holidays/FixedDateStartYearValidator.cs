namespace DorroFen.TimeUtilities.Holidays
{
    /// <summary>The first year of a fixed day that comes every X years: 1 to 3000.</summary>
    public class FixedDateStartYearValidator : HolidayValidator
    {
        public FixedDateStartYearValidator() : base(1, 3000, "Value should be from 1 to 3000.")
        {
        }
    }
}
