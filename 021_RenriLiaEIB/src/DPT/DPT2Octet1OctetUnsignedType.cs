using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 2 octets with 1 unsigned octet (DPT 225.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT2Octet1OctetUnsignedType
    {
        [Description("225.000 Undefined")]
        Undefined = 0,
        [Description("225.001 Scaling Speed")]
        ScalingSpeed = 1,
        [Description("225.002 Scaling Step Time")]
        ScalingStepTime = 2,
        [Description("225.003 Tariff Next")]
        TariffNext = 3,
        [Description("225.100 Percent U8 U8")]
        PercentU88 = 100,
        [Description("225.101 Relative Value 1 Octet")]
        RelativeValue1Octet = 101,
    }
}
