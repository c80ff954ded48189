/*
 * Extension methods that turn a boxed value into a double so that values of different types can be
 * compared on one numeric scale. CanConvertToDouble and ConvertToDouble test the same types in the
 * same order, so a value the first accepts gets a real number from the second, and anything else
 * yields 0.
 */
using BOSCommon.ValueTypes;

namespace RenriLia.Tasks.Common
{
    public static class ConversionHelpers
    {
        /// <summary>
        /// Expression-bodied, so each read builds a new array and a caller may change its copy
        /// without affecting others.
        /// </summary>
        public static Type[] ComparableValueTypes =>
        [
            typeof(bool),
            typeof(BOSEnum),
            typeof(DateTime),
            typeof(TimeSpan),
            typeof(TimeOnly),
            typeof(Enum),
            typeof(sbyte),
            typeof(short),
            typeof(int),
            typeof(long),
            typeof(byte),
            typeof(ushort),
            typeof(uint),
            typeof(ulong),
            typeof(float),
            typeof(double),
            typeof(decimal),
            typeof(string),
        ];

        public static Type[] NumericValueTypes =>
        [
            typeof(sbyte),
            typeof(short),
            typeof(int),
            typeof(long),
            typeof(byte),
            typeof(ushort),
            typeof(uint),
            typeof(ulong),
            typeof(float),
            typeof(double),
            typeof(decimal),
            typeof(sbyte?),
            typeof(short?),
            typeof(int?),
            typeof(long?),
            typeof(byte?),
            typeof(ushort?),
            typeof(uint?),
            typeof(ulong?),
            typeof(float?),
            typeof(double?),
            typeof(decimal?)
        ];

        /// <summary>
        /// Returns false for null and for types such as string, for which ConvertToDouble would
        /// fall back to 0.
        /// </summary>
        public static bool CanConvertToDouble(this object value)
        {
            if (value == null) return false;

            if (value is bool) return true;
            if (value is BOSEnum) return true;
            if (value is DateTime) return true;
            if (value is TimeSpan) return true;
            if (value is TimeOnly) return true;
            if (value is Enum) return true;
            // Matched by exact runtime type, so an unlisted type such as char is rejected.
            if (NumericValueTypes.Contains(value.GetType())) return true;

            return false;
        }

        public static double ConvertToDouble(this object value)
        {
            // Null gives 0 rather than throwing, so a caller that must tell null from zero has to
            // call CanConvertToDouble first.
            if (value == null) return 0d;

            if (value is bool boolean)
            {
                return boolean ? 1 : 0;
            }

            if (value is BOSEnum be)
            {
                return be.Mode;
            }

            if (value is DateTime dateTime)
            {
                // Ticks are 100-nanosecond units, so one day later adds 864,000,000,000, a
                // different unit from the TimeSpan branch.
                return dateTime.Ticks;
            }

            if (value is TimeSpan timeSpan)
            {
                // Seconds, so 1 minute 30 seconds becomes 90.
                return timeSpan.TotalSeconds;
            }
            if (value is TimeOnly timeOnly)
            {
                // Time of day as seconds since midnight, so 06:30 gives 23400.
                return timeOnly.ToTimeSpan().TotalSeconds;
            }
            if (value is Enum ed)
            {
                // Uses the enum's underlying integer value.
                return Convert.ToInt32(ed);
            }

            if (NumericValueTypes.Contains(value.GetType()))
            {
                return Convert.ToDouble(value);
            }

            // Any other type falls through to 0.
            return 0d;
        }
    }
}
