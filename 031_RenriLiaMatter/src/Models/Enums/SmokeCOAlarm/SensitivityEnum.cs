/*
 * Byte-backed sensitivity with display Descriptions; numbering runs from High at 0 to Low at 2,
 * the reverse of the alarm level ordering.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.SmokeCOAlarm
{
    public enum SensitivityEnum : byte
    {
        [Description("High")]
        High = 0,
        [Description("Standard")]
        Standard = 1,
        [Description("Low")]
        Low = 2,
    }
}
