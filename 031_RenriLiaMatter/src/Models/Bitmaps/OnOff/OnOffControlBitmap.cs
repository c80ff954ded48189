/*
 * A single control flag at bit 0 of a byte.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.OnOff
{
    [Flags]
    public enum OnOffControlBitmap : byte
    {
        AcceptOnlyWhenOn = 1 << 0,
    }
}
