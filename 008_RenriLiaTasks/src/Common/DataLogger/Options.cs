/*
 * Declares the data logger option enums for data kind, grouping, chart zoom, graph kind and write
 * interval. Each LogWriteInterval value equals its minutes and is shown through its Description
 * text via DescriptionEnumConverter.
 */
using System.ComponentModel;

namespace RenriLia.Tasks.Common.DataLogger
{
    public enum DataType
    {
        Analog,
        Counter
    }

    public enum GroupBy
    {
        Hour,
        Day,
        Month
    }

    /// <summary>
    /// Helper switches on these members to trim times and size chart windows.
    /// </summary>
    public enum ZoomLevel
    {
        Hour,
        Day,
        Week,
        Month,
        Year,
        All
    }

    public enum GraphType
    {
        MeasurementsGraph,
        CounterValueAverageGraph
    }

    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum LogWriteInterval
    {
        [Description("1 min")]
        _1 = 1,
        [Description("5 min")]
        _5 = 5,
        [Description("10 min")]
        _10 = 10,
        [Description("15 min")]
        _15 = 15,
        [Description("30 min")]
        _30 = 30,
        [Description("60 min")]
        _60 = 60,
    }
}
