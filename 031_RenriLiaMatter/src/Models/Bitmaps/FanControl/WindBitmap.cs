/*
 * SleepWind and NaturalWind take bits 0 and 1; 3 sets both.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.FanControl
{
    [Flags]
    public enum WindBitmap : byte
    {
        SleepWind = 1 << 0,

        NaturalWind = 1 << 1
    }
}
