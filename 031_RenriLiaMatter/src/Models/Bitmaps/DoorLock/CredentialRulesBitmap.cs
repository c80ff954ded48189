/*
 * Single, Dual and Tri take bits 0-2, with values 1, 2 and 4.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.DoorLock
{
    [Flags]
    public enum CredentialRulesBitmap : byte
    {
        Single = 1 << 0,

        Dual = 1 << 1,

        Tri = 1 << 2,
    };
}
