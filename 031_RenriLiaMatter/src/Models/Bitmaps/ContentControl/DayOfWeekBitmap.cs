/*
 * One bit per day, from Sunday at bit 0 to Saturday at bit 6; all seven days together give 127.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.ContentControl
{
    [Flags]
    public enum DayOfWeekBitmap : byte
    {
        Sunday = 1 << 0,

        Monday = 1 << 1,

        Tuesday = 1 << 2,

        Wednesday = 1 << 3,

        Thursday = 1 << 4,

        Friday = 1 << 5,

        Saturday = 1 << 6,
    }
}
