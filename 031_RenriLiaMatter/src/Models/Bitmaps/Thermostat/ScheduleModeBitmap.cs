/*
 * Setpoint-present flags at bits 0 and 1; 3 means both are present.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    [Flags]
    public enum ScheduleModeBitmap : byte
    {
        HeatSetpointPresent = 1 << 0,

        CoolSetpointPresent = 1 << 1
    }
}
