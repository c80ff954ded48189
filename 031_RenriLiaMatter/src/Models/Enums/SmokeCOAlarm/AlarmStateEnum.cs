/*
 * Byte-backed alarm levels with display Descriptions, rising numerically from Normal at 0 through
 * Warning at 1 to Critical at 2.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.SmokeCOAlarm
{
    public enum AlarmStateEnum : byte
    {
        [Description("Normal")]
        Normal = 0,
        [Description("Warning")]
        Warning = 1,
        [Description("Critical")]
        Critical = 2,
    }
}
