/*
 * Two feature flags at bits 0 and 1; 3 sets both.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    [Flags]
    public enum PresetTypeFeaturesBitmap : ushort
    {
        Automatic = 1 << 0,

        SupportsNames = 1 << 1
    }
}
