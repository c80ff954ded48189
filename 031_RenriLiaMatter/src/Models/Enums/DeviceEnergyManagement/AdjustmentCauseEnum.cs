/*
 * Byte codes naming whether an adjustment came from local or grid optimization.
 */
namespace RenriLia.Matter.Models.Enums.DeviceEnergyManagement
{
    public enum AdjustmentCauseEnum : byte
    {
        LocalOptimization = 0x00,
        GridOptimization = 0x01,
    }
}
