/*
 * Pump status flags at bits 0-8. Bit 8 (RemoteTemperature = 256) is why the type needs a ushort.
 * For example, Running | LocalOverride = 32 + 16 = 48.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.PumpConfigurationAndControl
{
    [Flags]
    public enum PumpStatusBitmap : ushort
    {
        DeviceFault = 1 << 0,

        SupplyFault = 1 << 1,

        SpeedLow = 1 << 2,

        SpeedHigh = 1 << 3,

        LocalOverride = 1 << 4,

        Running = 1 << 5,

        RemotePressure = 1 << 6,

        RemoteFlow = 1 << 7,

        RemoteTemperature = 1 << 8
    }
}
