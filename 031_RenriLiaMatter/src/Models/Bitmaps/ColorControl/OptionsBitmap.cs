/*
 * None (0) means no option is set; ExecuteIfOff is the only named bit.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.ColorControl
{
    [Flags]
    public enum OptionsBitmap : byte
    {
        None = 0,
        ExecuteIfOff = 1 << 0

        //BIT 1 RESERVED
    }
}
