/*
 * Ushort mode tags: 0x0000 to 0x0009 repeat the common tags found in the other mode-tag enums
 * here, while 0x4000 to 0x4003 are specific to device energy management.
 */
namespace RenriLia.Matter.Models.Enums.DeviceEnergyManagementMode
{
    public enum DeviceEnergyManagementModeTag : ushort
    {
        Auto = 0x0000,
        Quick = 0x0001,
        Quiet = 0x0002,
        LowNoise = 0x0003,
        LowEnergy = 0x0004,
        Vacation = 0x0005,
        Min = 0x0006,
        Max = 0x0007,
        Night = 0x0008,
        Day = 0x0009,
        NoOptimization = 0x4000,
        DeviceOptimization = 0x4001,
        LocalOptimization = 0x4002,
        GridOptimization = 0x4003,
    }
}
