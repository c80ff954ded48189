/*
 * Lock configuration flags; bits 3 and 4 have no member, so the values jump from 4 to 32.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.DoorLock
{
    [Flags]
    public enum ConfigurationRegisterBitmap : ushort
    {
        LocalProgramming = 1 << 0,

        KeypadInterface = 1 << 1,

        RemoteInterface = 1 << 2,

        SoundVolume = 1 << 5,

        AutoRelock = 1 << 6,

        LEDSettings = 1 << 7
    };
}
