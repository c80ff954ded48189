/*
 * Sensor type flags at bits 0-2; PIR | Ultrasonic = 3.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.OccupancySensing
{
    [Flags]
    public enum OccupancySensorTypeBitmap : byte
    {
        PIR = 1 << 0,

        Ultrasonic = 1 << 1,

        PhysicalContact = 1 << 2,
    }
}
