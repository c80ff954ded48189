/*
 * A single flag at bit 0, so 1 means CopyAllScenes.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.ScenesManagement
{
    [Flags]
    public enum CopyModeBitmap : byte
    {
        CopyAllScenes = 1 << 0
    }
}
