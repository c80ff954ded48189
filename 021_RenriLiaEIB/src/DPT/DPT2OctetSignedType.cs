using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 2-byte signed values (DPT 8.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT2OctetSignedType
    {
        [Description("8.000 2Byte Signed")]
        Undefined = 0,
        [Description("8.001 Pulses Difference")]
        Value2Count = 1,
        [Description("8.002 Time Lag (ms)")]
        DeltaTimeMsec = 2,
        [Description("8.003 Time Lag (10 ms)")]
        DeltaTime10Msec = 3,
        [Description("8.004 Time Lag (100 ms)")]
        DeltaTime100Msec = 4,
        [Description("8.005 Time Lag (s)")]
        DeltaTimeSec = 5,
        [Description("8.006 Time Lag (min)")]
        DeltaTimeMin = 6,
        [Description("8.007 Time Lag (h)")]
        DeltaTimeHrs = 7,
        [Description("8.010 Percentage Difference (%)")]
        PercentV16 = 10,
        [Description("8.011 Rotation Angle (°)")]
        RotationAngle = 11,
        [Description("8.012 Length (m)")]
        Length = 12,
    }
}
