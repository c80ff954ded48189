using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 2-byte ASCII values (DPT 234.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT2OctetASCIIType
    {
        [Description("234.000 Undefined")]
        Undefined = 0,
        [Description("234.001 Language Code Alpha 2")]
        LanguageCodeAlpha2 = 1,
        [Description("234.002 Region Code Alpha 2")]
        RegionCodeAlpha2 = 2,
    }
}
