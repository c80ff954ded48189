/*
 * Thread capability flags at bits 0-4 of a ushort, each with a Description string for display. For
 * example, a device that is border-router capable and a full Thread device reads 1 + 8 = 9, and
 * all five flags give 31.
 */
using System;
using System.ComponentModel;

namespace RenriLia.Matter.Models.Bitmaps.NetworkCommissioning
{
    [Flags]
    public enum ThreadCapabilitiesBitmap : ushort
    {
        [Description("Thread Border router functionality is present")]
        IsBorderRouterCapable = 1 << 0,

        [Description("Router mode is supported (interface could be in router or REED mode)")]
        IsRouterCapable = 1 << 1,

        [Description("Sleepy end-device mode is supported")]
        IsSleepyEndDeviceCapable = 1 << 2,

        [Description("Device is a full Thread device (opposite of Minimal Thread Device)")]
        IsFullThreadDevice = 1 << 3,

        [Description("Synchronized sleepy end-device mode is supported")]
        IsSynchronizedSleepyEndDeviceCapable = 1 << 4
    }
}
