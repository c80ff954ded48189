/*
 * Alarm flags at bits 0-5 of a uint. Several can be set at once, for example DoorError |
 * TempTooHigh = 4 + 16 = 20.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.DishwasherAlarm
{
    [Flags]
    public enum AlarmBitmap : uint
    {
        InflowError = 1 << 0,

        DrainError = 1 << 1,

        DoorError = 1 << 2,

        TempTooLow = 1 << 3,

        TempTooHigh = 1 << 4,

        WaterLevelError = 1 << 5
    }
}
