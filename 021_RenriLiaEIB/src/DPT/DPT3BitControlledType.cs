using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 3-bit controlled steps (DPT 3.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT3BitControlledType
    {
        [Description("3.000 Undefined")]
        Undefined = 0,
        [Description("3.007 Dimming Control")]
        ControlDimming = 7,
        [Description("3.008 Blinds Control")]
        ControlBlinds = 8,
    }
}
