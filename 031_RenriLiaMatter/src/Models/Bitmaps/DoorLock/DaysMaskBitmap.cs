/*
 * Sunday is bit 0 through Saturday at bit 6; Monday to Friday together give 2 + 4 + 8 + 16 + 32 =
 * 62.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.DoorLock
{
    [Flags]
    public enum DaysMaskBitmap : byte
    {
        Sunday = 1 << 0,

        Monday = 1 << 1,

        Tuesday = 1 << 2,

        Wednesday = 1 << 3,

        Thursday = 1 << 4,

        Friday = 1 << 5,

        Saturday = 1 << 6,
    };
}
