/*
 * Only bits 0, 5 and 6 are named; bits 1-4 have no member.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.DoorLock
{
    [Flags]
    public enum RFIDProgrammingEventMask : ushort
    {
        ProgramEventCode0 = 1 << 0,

        ProgramEventCode5 = 1 << 5,

        ProgramEventCode6 = 1 << 6
    };
}
