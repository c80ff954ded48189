using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 32-bit combined info (DPT 27.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT32BitType
    {
        [Description("27.000 Undefined")]
        Undefined = 0,
        [Description("27.001 Combined Info On Off")]
        CombinedInfoOnOff = 1,
    }
}
