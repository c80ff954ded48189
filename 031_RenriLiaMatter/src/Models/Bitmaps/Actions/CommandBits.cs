/*
 * One bit per action command, using bits 0 to 11 of a ushort. Values combine, for example
 * InstantAction | StopAction = 1 + 16 = 17.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Actions
{
    [Flags]
    public enum CommandBits : ushort
    {
        InstantAction = 1 << 0,

        InstantActionWithTransition = 1 << 1,

        StartAction = 1 << 2,

        StartActionWithDuration = 1 << 3,

        StopAction = 1 << 4,

        PauseAction = 1 << 5,

        PauseActionWithDuration = 1 << 6,

        ResumeAction = 1 << 7,

        EnableAction = 1 << 8,

        EnableActionWithDuration = 1 << 9,

        DisableAction = 1 << 10,

        DisableActionWithDuration = 1 << 11
    }
}
