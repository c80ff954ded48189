/*
 * Error flags at bits 0-4 of a uint; bits 5 to 18 have no member here. For example, CompressorFail
 * | FanFail = 17.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    //BITS 19-31 MFG Specific
    [Flags]
    public enum ACErrorCodeBitmap : uint
    {
        CompressorFail = 1 << 0,

        RoomSensorFail = 1 << 1,

        OutdoorSensorFail = 1 << 2,

        CoilSensorFail = 1 << 3,

        FanFail = 1 << 4,
    }
}
