/*
 * Days take bits 0-6, from Sunday to Saturday. Away adds bit 7 (128), which fills the byte.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    [Flags]
    public enum ScheduleDayOfWeekBitmap : byte
    {
        Sunday = 1 << 0,

        Monday = 1 << 1,

        Tuesday = 1 << 2,

        Wednesday = 1 << 3,

        Thursday = 1 << 4,

        Friday = 1 << 5,

        Saturday = 1 << 6,

        Away = 1 << 7,
    }
}
