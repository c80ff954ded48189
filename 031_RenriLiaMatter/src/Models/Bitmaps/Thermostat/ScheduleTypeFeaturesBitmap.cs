/*
 * Feature flags at bits 0-3 of a ushort; 15 sets all four.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    [Flags]
    public enum ScheduleTypeFeaturesBitmap : ushort
    {
        SupportsPresets = 1 << 0,

        SupportSetpoints = 1 << 1,

        SupportsNames = 1 << 2,

        SupportsOff = 1 << 3
    }
}
