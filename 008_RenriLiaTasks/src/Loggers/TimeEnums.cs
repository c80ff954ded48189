/*
 * Defines the time periods and range modes used by loggers, and gives both enums
 * DescriptionEnumConverter for conversion to and from text.
 */
using BOSCommon.Data.Converters;
using System.ComponentModel;

namespace RenriLia.Tasks.Loggers
{
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum TimePeriod
    {
        Day,
        Week,
        Month,
        Year
    }

    /// <summary>
    /// Selects between the previous time period and the previous N days.
    /// </summary>
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum TimeRangeMode
    {
        [Description("Previous time period")]
        PreviousPeriod,
        [Description("Previous N days")]
        PreviousNDays
    }
}
