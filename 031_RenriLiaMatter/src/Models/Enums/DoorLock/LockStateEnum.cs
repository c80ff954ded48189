/*
 * Byte-coded lock states with display text attached through Description attributes; zero means not
 * fully locked, and three means unlatched.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum LockStateEnum : byte
    {
        [Description("Not Fully Locked")]
        NotFullyLocked = 0x00,

        [Description("Locked")]
        Locked = 0x01,

        [Description("Unlocked")]
        Unlocked = 0x02,

        [Description("Unlatched")]
        Unlatched = 0x03,
    }
}
