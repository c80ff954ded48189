/*
 * Four feature flags at bits 0-3, so 15 sets all of them; higher bits have no member.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.DoorLock
{
    [Flags]
    public enum LocalProgrammingFeaturesBitmap : byte
    {
        AddUsersCredentialsSchedules = 1 << 0,

        ModifyUsersCredentialsSchedules = 1 << 1,

        ClearUsersCredentialsSchedules = 1 << 2,

        AdjustSettings = 1 << 3,
    };
}
