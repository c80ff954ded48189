/*
 * Four choices numbered 0 to 3 in declaration order, shown through DescriptionEnumConverter by
 * their Description text.
 */
using System.ComponentModel;
using BOSCommon.Data.Converters;

namespace RenriLia.Zwave.Common;

[TypeConverter(typeof(DescriptionEnumConverter))]
public enum GetStatusEnum
{
    [Description("None")]
    None,
    [Description("From Basic")]
    FromBasic,
    [Description("Request After Basic Change")]
    RequestAfterBasicChange,
    [Description("Ignore")]
    Ignore
}
