/*
 * Byte-backed mute flag with display Descriptions, where NotMuted at 0 shows as Not Muted.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.SmokeCOAlarm
{
    public enum MuteStateEnum : byte
    {
        [Description("Not Muted")]
        NotMuted = 0,
        [Description("Muted")]
        Muted = 1,
    }
}
