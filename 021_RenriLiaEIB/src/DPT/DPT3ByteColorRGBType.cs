using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 3-byte RGB colours (DPT 232.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT3ByteColorRGBType
    {
        [Description("232.000 Undefined")]
        Undefined = 0,
        [Description("232.600 RGB Value 3x(0..255)")]
        ColorRGB = 600,
    }
}
