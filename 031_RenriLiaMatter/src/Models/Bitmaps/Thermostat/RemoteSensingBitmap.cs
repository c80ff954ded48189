/*
 * Remote sensing flags at bits 0-2; LocalTemperature | Occupancy = 5.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    [Flags]
    public enum RemoteSensingBitmap : byte
    {
        LocalTemperature = 1 << 0,

        OutdoorTemperature = 1 << 1,

        Occupancy = 1 << 2
    }
}
