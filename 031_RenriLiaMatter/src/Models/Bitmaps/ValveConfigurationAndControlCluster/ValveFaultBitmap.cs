/*
 * Valve fault flags at bits 0-5. Faults combine, for example Blocked | Leaking = 2 + 4 = 6.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.ValveConfigurationAndControlCluster
{
    [Flags]
    public enum ValveFaultBitmap : ushort
    {
        GeneralFault = 1 << 0,

        Blocked = 1 << 1,

        Leaking = 1 << 2,

        NotConnected = 1 << 3,

        ShortCircuit = 1 << 4,

        CurrentExceeded = 1 << 5
    }
}
