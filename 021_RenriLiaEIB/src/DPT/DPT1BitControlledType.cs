/*
 * Lists the KNX 1-bit controlled sub-types (main number 2). The TypeConverter attribute passes
 * conversion to BOSCommon's DescriptionEnumConverter. Each Description holds the full sub-type
 * number and a name.
 */
using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 1-bit controlled values (DPT 2.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT1BitControlledType
    {
        /// <summary>
        /// Every member's numeric value equals the digits after "2.", so 2.000 is 0 and 2.012 is
        /// 12. An int sub-number casts straight to this enum.
        /// </summary>
        [Description("2.000 Undefined")]
        Undefined = 0,
        [Description("2.001 Switch Control")]
        SwitchControl = 1,
        [Description("2.002 Boolean Control")]
        BoolControl = 2,
        [Description("2.003 Enable Control")]
        EnableControl = 3,
        [Description("2.004 Ramp Control")]
        RampControl = 4,
        [Description("2.005 Alarm Control")]
        AlarmControl = 5,
        [Description("2.006 Binary Value Control")]
        BinaryValueControl = 6,
        [Description("2.007 Step Control")]
        StepControl = 7,
        [Description("2.008 Direction 1 Control")]
        Direction1Control = 8,
        [Description("2.009 Direction 2 Control")]
        Direction2Control = 9,
        [Description("2.010 Start Control")]
        StartControl = 10,
        [Description("2.011 State Control")]
        StateControl = 11,
        [Description("2.012 Invert Control")]
        InvertControl = 12,
    }
}
