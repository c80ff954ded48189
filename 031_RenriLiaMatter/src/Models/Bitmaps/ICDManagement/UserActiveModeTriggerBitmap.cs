/*
 * Trigger flags in a uint, grouped by blank lines: general (bits 0-3), sensor (4-7), reset button
 * (8-11) and setup button (12-15).
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.ICDManagement
{
    [Flags]
    public enum UserActiveModeTriggerBitmap : uint
    {
        PowerCycle = 1 << 0,

        SettingsMenu = 1 << 1,

        CustomInstruction = 1 << 2,

        DeviceManual = 1 << 3,


        ActuateSensor = 1 << 4,

        ActuateSensorSeconds = 1 << 5,

        ActuateSensorTimes = 1 << 6,

        ActuateSensorLightsBlink = 1 << 7,


        ResetButton = 1 << 8,

        ResetButtonLightsBlink = 1 << 9,

        ResetButtonSeconds = 1 << 10,

        ResetButtonTimes = 1 << 11,


        SetupButton = 1 << 12,

        SetupButtonSeconds = 1 << 13,

        SetupButtonLightsBlink = 1 << 14,

        SetupButtonTimes = 1 << 15,


        /// <summary>
        /// At bit 16 this value is 65536, beyond a ushort, so the enum needs a 32-bit base type.
        /// </summary>
        AppDefinedButton = 1 << 16
    }
}
