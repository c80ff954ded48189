/*
 * None is 0, and the other flags use bits 0-3; for example MotorDirectionReversed | LedFeedback =
 * 9.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.WindowCovering
{
    [Flags]
    public enum ModeBitmap : byte
    {
        None = 0,
        MotorDirectionReversed = 1 << 0,

        CalibrationMode = 1 << 1,

        MaintenanceMode = 1 << 2,

        LedFeedback = 1 << 3,
    }
}
