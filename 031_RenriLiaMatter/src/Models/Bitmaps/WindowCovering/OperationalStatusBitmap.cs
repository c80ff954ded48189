/*
 * Two-bit masks: Global covers bits 0-1 (3), Lift bits 2-3 (12) and Tilt bits 4-5 (48).
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.WindowCovering
{
    [Flags]
    public enum OperationalStatusBitmap : byte
    {
        Global = 3,

        Lift = 12,

        Tilt = 48,
    }
}
