using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 2-byte unsigned values with a status byte (DPT 203.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT2OctetUnsignedValueWithStatusType
    {
        [Description("203.000 2Byte Unsigned With Status")]
        Undefined = 0,
        [Description("203.002 Time (ms)")]
        TimePeriodMsec = 2,
        [Description("203.003 Time (10 ms)")]
        TimePeriod10Msec = 3,
        [Description("203.004 Time (100 ms)")]
        TimePeriod100Msec = 4,
        [Description("203.005 Time (s)")]
        TimePeriodSec = 5,
        [Description("203.006 Time (min)")]
        TimePeriodMin = 6,
        [Description("203.007 Time (h)")]
        TimePeriodHrs = 7,
        [Description("203.011 Current (mA)")]
        UElCurrentmA = 11,
        [Description("203.012 Property Data Type")]
        PropDataType = 12,
        [Description("203.013 Length (mm)")]
        Lengthmm = 13,
        [Description("203.014 Brightness (lux)")]
        Brightness = 14,
        [Description("203.015 Volume (l)")]
        VolumeLiter = 15,
        [Description("203.017 Flow Rate (m3/h)")]
        FlowRate = 17,
        [Description("203.100 Power (W)")]
        Power = 100,
    }
}
