/*
 * Streaming protocol flags; DASH | HLS = 3.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.ContentLauncher
{
    [Flags]
    public enum SupportedProtocolsBitmap : uint
    {
        DASH = 1 << 0,

        HLS = 1 << 1
    }
}
