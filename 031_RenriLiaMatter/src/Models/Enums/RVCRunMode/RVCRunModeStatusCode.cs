/*
 * Byte-backed run-mode status codes: 0 to 3 repeat ModeBaseStatusCode, then the robot-specific
 * codes start at 0x41, leaving 0x40 unnamed, and end with BatteryLow at 0x48.
 */
namespace RenriLia.Matter.Models.Enums.RVCRunMode
{
    public enum RVCRunModeStatusCode : byte
    {
        Success = 0,
        UnsupportedMode = 1,
        GenericFailure = 2,
        InvalidInMode = 3,
        Stuck = 0x41,
        DustBinMissing = 0x42,
        DustBinFull = 0x43,
        WaterTankEmpty = 0x44,
        WaterTankMissing = 0x45,
        WaterTankLidOpen = 0x46,
        MopCleaningPadMissing = 0x47,
        BatteryLow = 0x48,
    }
}
