/*
 * Temperature scales, whose Description text matches the member name exactly.
 */
using System.ComponentModel;

namespace SollaRex.Common.Enums
{
    public enum TemperatureUnitEnum
    {
        [Description("C")]
        C,
        [Description("F")]
        F
    }
}
