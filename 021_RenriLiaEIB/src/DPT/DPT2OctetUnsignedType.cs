/*
 * Lists the KNX 2-byte unsigned sub-types (main number 7) with their units, for the
 * DescriptionEnumConverter set by the TypeConverter attribute.
 */
using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 2-byte unsigned values (DPT 7.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT2OctetUnsignedType
    {
        [Description("7.000 2Byte Unsigned")]
        Undefined = 0,
        [Description("7.001 Pulses")]
        Value2Ucount = 1,
        [Description("7.002 Time (ms)")]
        TimePeriodMsec = 2,
        [Description("7.003 Time (10 ms)")]
        TimePeriod10Msec = 3,
        [Description("7.004 Time (100 ms)")]
        TimePeriod100Msec = 4,
        [Description("7.005 Time (s)")]
        TimePeriodSec = 5,
        [Description("7.006 Time (min)")]
        TimePeriodMin = 6,
        [Description("7.007 Time (h)")]
        TimePeriodHrs = 7,
        [Description("7.010 Property Data Type")]
        PropDataType = 10,
        [Description("7.011 Length (mm)")]
        Lengthmm = 11,
        [Description("7.012 Current (mA)")]
        UElCurrentmA = 12,
        [Description("7.013 Brightness (lux)")]
        Brightness = 13,
        /// <summary>
        /// 7.600 is stored as 600, not as the next number after 13, so that each value stays equal
        /// to its sub-number. Values 8, 9 and 14 to 599 have no member.
        /// </summary>
        [Description("7.600 Absolute Colour Temperature (K)")]
        AbsoluteColourTemperature = 600,
    }
}
