/*
 * Three rock directions at bits 0-2; 7 sets all of them.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.FanControl
{
    [Flags]
    public enum RockBitmap : byte
    {
        RockLeftRight = 1 << 0,

        RockUpDown = 1 << 1,

        RockRound = 1 << 2
    };
}
