/*
 * A single fault flag at bit 0 of a ushort, so 1 means GeneralFault.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.BooleanStateConfiguration
{
    [Flags]
    public enum SensorFaultBitmap : ushort
    {
        GeneralFault = 1 << 0
    }
}
