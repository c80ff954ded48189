/*
 * Relay flags at bits 0-6 of a ushort; Heat | Fan = 1 + 4 = 5 sets both flags.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    [Flags]
    public enum RelayStateBitmap : ushort
    {
        Heat = 1 << 0,

        Cool = 1 << 1,

        Fan = 1 << 2,

        HeatStage2 = 1 << 3,

        CoolStage2 = 1 << 4,

        FanStage2 = 1 << 5,

        FanStage3 = 1 << 6
    }
}
