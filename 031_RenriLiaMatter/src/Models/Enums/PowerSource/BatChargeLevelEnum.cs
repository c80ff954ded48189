/*
 * Byte-backed battery charge levels with display Descriptions, running from OK at 0 through
 * Warning at 1 to Critical at 2.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.PowerSource
{
    public enum BatChargeLevelEnum : byte
    {
        [Description("OK")]
        OK = 0,
        [Description("Warning")]
        Warning = 1,
        [Description("Critical")]
        Critical = 2,
    }
}
