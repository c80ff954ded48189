/*
 * Lock operating mode flags at bits 0-4; for example Normal | Privacy = 5.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.DoorLock
{
    [Flags]
    public enum OperatingModesBitmap : ushort
    {
        Normal = 1 << 0,

        Vacation = 1 << 1,

        Privacy = 1 << 2,

        NoRemoteLockUnlock = 1 << 3,

        Passage = 1 << 4
    };
}
