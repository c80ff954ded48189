/*
 * Sunday is bit 0 through Saturday at bit 6; Saturday | Sunday = 64 + 1 = 65.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.EnergyEVSE
{
    [Flags]
    public enum TargetDayOfWeekBitmap : byte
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
