using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 2-byte signed values with a status byte (DPT 205.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT2OctetSignedWithStatusType
    {
        [Description("205.000 2Byte Signed With Status")]
        Undefined = 0,
        [Description("205.002 Time Lag (ms)")]
        DeltaTimeMsec = 2,
        [Description("205.003 Time Lag (10 ms)")]
        DeltaTime10Msec = 3,
        [Description("205.004 Time Lag (100 ms)")]
        DeltaTime100Msec = 4,
        [Description("205.005 Time Lag (s)")]
        DeltaTimeSec = 5,
        [Description("205.006 Time Lag (min)")]
        DeltaTimeMin = 6,
        [Description("205.007 Time Lag (h)")]
        DeltaTimeHrs = 7,
        [Description("205.017 Temperature (K)")]
        Temperature = 17,
        [Description("205.100 Percentage Difference (%)")]
        PercentV16 = 100,
    }
}
