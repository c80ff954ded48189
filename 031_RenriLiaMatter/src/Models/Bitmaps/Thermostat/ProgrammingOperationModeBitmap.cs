/*
 * Mode flags at bits 0-2; ScheduleActive | Economy = 5.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    [Flags]
    public enum ProgrammingOperationModeBitmap : byte
    {
        ScheduleActive = 1 << 0,

        AutoRecovery = 1 << 1,

        Economy = 1 << 2,
    }
}
