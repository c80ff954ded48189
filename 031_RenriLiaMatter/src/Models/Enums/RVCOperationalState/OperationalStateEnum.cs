/*
 * States 0 to 3 match OperationalState.OperationalStateEnum, and the robot-specific states
 * SeekingCharger through UpdatingMaps run from 0x40 to 0x46.
 */
namespace RenriLia.Matter.Models.Enums.RVCOperationalState
{
    public enum OperationalStateEnum : byte
    {
        Stopped = 0,
        Running = 1,
        Paused = 2,
        Error = 3,
        SeekingCharger = 0x40,
        Charging = 0x41,
        Docked = 0x42,
        EmptyingDustBin = 0x43,
        CleaningMop = 0x44,
        FillingWaterTank = 0x45,
        UpdatingMaps = 0x46,
    }
}
