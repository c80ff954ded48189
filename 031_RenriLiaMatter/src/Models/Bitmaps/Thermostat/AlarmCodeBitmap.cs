/*
 * Three alarm flags at bits 0-2 of a byte.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    [Flags]
    public enum AlarmCodeBitmap : byte
    {
        Initialization = 1 << 0,

        Hardware = 1 << 1,

        SelfCalibration = 1 << 2,
    }
}
