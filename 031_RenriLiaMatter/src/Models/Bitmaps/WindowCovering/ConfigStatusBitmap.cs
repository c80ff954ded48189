/*
 * Window covering configuration flags at bits 0-6; bit 7 has no member. For example, Operational |
 * LiftPositionAware = 1 + 8 = 9.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.WindowCovering
{
    [Flags]
    public enum ConfigStatusBitmap : byte
    {
        Operational = 1 << 0,

        OnlineReserved = 1 << 1,

        LiftMovementReversed = 1 << 2,

        LiftPositionAware = 1 << 3,

        TiltPositionAware = 1 << 4,

        LiftEncoderControlled = 1 << 5,

        TiltEncoderControlled = 1 << 6,
    }
}
