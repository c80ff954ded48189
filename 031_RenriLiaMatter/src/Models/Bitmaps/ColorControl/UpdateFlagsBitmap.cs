/*
 * Update flags at bits 0-4, with Reserved taking bit 4 (16); for example UpdateAction | UpdateTime
 * = 5.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.ColorControl
{
    [Flags]
    public enum UpdateFlagsBitmap : byte
    {
        UpdateAction = 1 << 0,

        UpdateDirection = 1 << 1,

        UpdateTime = 1 << 2,

        UpdateStartHue = 1 << 3,

        Reserved = 1 << 4
    }
}
