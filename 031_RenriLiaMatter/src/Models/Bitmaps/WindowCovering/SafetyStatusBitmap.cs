/*
 * Safety flags at bits 0-11 of a ushort. Several can be set together, for example ObstacleDetected
 * | MotorJammed = 32 + 256 = 288.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.WindowCovering
{
    [Flags]
    public enum SafetyStatusBitmap : ushort
    {
        RemoteLockout = 1 << 0,

        TamperDetection = 1 << 1,

        FailedCommunication = 1 << 2,

        PositionFailure = 1 << 3,

        ThermalProtection = 1 << 4,

        ObstacleDetected = 1 << 5,

        Power = 1 << 6,

        StopInput = 1 << 7,

        MotorJammed = 1 << 8,

        HardwareFailure = 1 << 9,

        ManualOperation = 1 << 10,

        Protection = 1 << 11,
    }
}
