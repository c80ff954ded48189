/*
 * Multi-bit masks rather than single flags. For example, (value & HeatingStageMask) >> 2 yields a
 * stage from 0 to 3.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    [Flags]
    public enum HVACSystemTypeBitmap : byte
    {
        CoolingStageMask = 0x03, // Bits 0-1
        HeatingStageMask = 0x0C, // Bits 2-3
        HeatingTypeMask = 0x10,  // Bit 4
        HeatingFuelMask = 0x20,  // Bit 5
    }
}
