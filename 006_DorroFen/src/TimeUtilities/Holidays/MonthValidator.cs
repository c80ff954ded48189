/*
 * Only an int from 1 to 12 passes the base range check; 0, 13 or a non-int fails.
 */
namespace DorroFen.TimeUtilities.Holidays
{
    /// <summary>A month: 1 to 12.</summary>
    public class MonthValidator : HolidayValidator
    {
        public MonthValidator() : base(1, 12, "Month value should be from 1 to 12.")
        {
        }
    }
}
