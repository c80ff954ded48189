/*
 * The only flag sits at bit 7, so its value is 128, not 1.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Groups
{
    [Flags]
    public enum NameSupportBitmap : byte
    {
        GroupNames = 1 << 7,
    }
}
