/*
 * A single flag at bit 0; other set bits have no named member.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.BallastConfiguration
{
    [Flags]
    public enum LampAlarmModeBitmap : byte
    {
        LampBurnHours = 1 << 0,
    }
}
