/*
 * Three members, each tagged with a Description text; DescriptionEnumConverter is attached as the
 * enum's TypeConverter.
 */
using BOSCommon.Data.Converters;
using System.ComponentModel;

namespace DorroFen.Helpers
{
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum CNMIEnum
    {
        [Description("2, 2")]
        TwoTwo,
        [Description("2, 1")]
        TwoOne,
        [Description("2, 3")]
        TwoThree,
    }
}
