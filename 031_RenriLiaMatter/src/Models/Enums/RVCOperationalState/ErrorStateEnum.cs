/*
 * Byte-backed robot error states: 0 to 3 repeat OperationalState.ErrorStateEnum, and the
 * robot-specific errors run contiguously from 0x40 to 0x4E.
 */
namespace RenriLia.Matter.Models.Enums.RVCOperationalState
{
    public enum ErrorStateEnum : byte
    {
        NoError = 0,
        UnableToStartOrResume = 1,
        UnableToCompleteOperation = 2,
        CommandInvalidInState = 3,
        /// <summary>
        /// Values 0x41 through 0x48 share their numbers with RVCRunModeStatusCode, though 0x48 is
        /// named LowBattery here and BatteryLow there.
        /// </summary>
        FailedToFindChargingDock = 0x40,
        Stuck = 0x41,
        DustBinMissing = 0x42,
        DustBinFull = 0x43,
        WaterTankEmpty = 0x44,
        WaterTankMissing = 0x45,
        WaterTankLidOpen = 0x46,
        MopCleaningPadMissing = 0x47,
        LowBattery = 0x48,
        CannotReachTargetArea = 0x49,
        DirtyWaterTankFull = 0x4A,
        DirtyWaterTankMissing = 0x4B,
        WheelsJammed = 0x4C,
        BrushJammed = 0x4D,
        NavigationSensorObscured = 0x4E,
    }
}
