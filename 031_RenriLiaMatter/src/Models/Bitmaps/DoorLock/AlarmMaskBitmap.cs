/*
 * Door lock alarm flags at bits 0-6. Each flag carries a Description attribute with readable text,
 * which can be read through reflection for display.
 */
using System;
using System.ComponentModel;

namespace RenriLia.Matter.Models.Bitmaps.DoorLock
{
    [Flags]
    public enum AlarmMaskBitmap : ushort
    {
        [Description("Locking Mechanism Jammed")]
        LockJammed = 1 << 0,

        [Description("Lock Reset to Factory Defaults")]
        LockFactoryReset = 1 << 1,

        /// <summary>
        /// Bit 2 is named NA and described as Reserved. It still has the value 4, so a mask such as
        /// 0x7F covering bits 0-6 includes it.
        /// </summary>
        [Description("Reserved")]
        NA = 1 << 2,

        [Description("RF Module Power Cycled")]
        LockRadioPowerCycled = 1 << 3,

        [Description("Tamper Alarm - wrong code entry limit")]
        WrongCodeEntryLimit = 1 << 4,

        [Description("Tamper Alarm - front escutcheon removed from main")]
        FrontEscutcheonRemoved = 1 << 5,

        [Description("Forced Door Open under Door Locked Condition")]
        DoorForcedOpen = 1 << 6
    };
}
