using BOSCommon.Node.Common;

namespace DorroFen.TimeUtilities.Holidays
{
    /// <summary>
    /// Checks a whole number of a holiday rule (Holiday's SettingInfo Validator names the
    /// subclasses by type name): accepted from Minimum to Maximum, both included.
    /// </summary>
    public abstract class HolidayValidator : IValidationAttribute
    {
        protected HolidayValidator(int minimum, int maximum, string message)
        {
            Minimum = minimum;
            Maximum = maximum;
            Message = message;
        }

        public int Minimum { get; }

        public int Maximum { get; }

        public string Message { get; set; }

        public bool Validate(NodeHost host, object value)
        {
            return value is int number && number >= Minimum && number <= Maximum;
        }
    }
}
