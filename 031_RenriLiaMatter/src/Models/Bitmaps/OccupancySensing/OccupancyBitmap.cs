/*
 * A single flag: bit 0 set means Occupied, and 0 means the flag is clear.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.OccupancySensing
{
    [Flags]
    public enum OccupancyBitmap : byte
    {
        Occupied = 1 << 0
    }
}
