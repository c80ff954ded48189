/*
 * Byte codes for why power is adjusted: no adjustment, local optimization or grid optimization.
 */
namespace RenriLia.Matter.Models.Enums.DeviceEnergyManagement
{
    public enum PowerAdjustReasonEnum : byte
    {
        NoAdjustment = 0x00,
        LocalOptimizationAdjustment = 0x01,
        GridOptimizationAdjustment = 0x02,
    }
}
