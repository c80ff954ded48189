using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 4-byte ASCII values (DPT 231.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT4OctetASCIIType
    {
        [Description("231.000 Undefined")]
        Undefined = 0,
        [Description("231.001 Locale ASCII")]
        LocaleASCII = 1,
    }
}
