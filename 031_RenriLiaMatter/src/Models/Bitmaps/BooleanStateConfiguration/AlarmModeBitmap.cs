/*
 * Visual and audible alarm flags at bits 0 and 1; 3 selects both.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.BooleanStateConfiguration
{
    [Flags]
    public enum AlarmModeBitmap : byte
    {
        Visual = 1 << 0,

        Audible = 1 << 1,
    }
}
