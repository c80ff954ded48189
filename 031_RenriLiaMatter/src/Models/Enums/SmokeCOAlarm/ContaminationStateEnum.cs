/*
 * Byte-backed contamination levels with display Descriptions; unlike AlarmStateEnum, this enum
 * inserts Low at 1, so here Warning is 2 and Critical is 3.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.SmokeCOAlarm
{
    public enum ContaminationStateEnum : byte
    {
        [Description("Normal")]
        Normal = 0,
        [Description("Low")]
        Low = 1,
        [Description("Warning")]
        Warning = 2,
        [Description("Critical")]
        Critical = 3,
    }
}
