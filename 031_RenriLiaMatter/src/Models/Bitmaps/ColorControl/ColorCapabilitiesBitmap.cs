/*
 * Color capability flags at bits 0-4 of a ushort; HueSaturation | XY | ColorTemperature = 1 + 8 +
 * 16 = 25.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.ColorControl
{
    [Flags]
    public enum ColorCapabilitiesBitmap : ushort
    {
        HueSaturation = 1 << 0,

        EnhancedHue = 1 << 1,

        ColorLoop = 1 << 2,

        XY = 1 << 3,

        ColorTemperature = 1 << 4
    }
}
