/*
 * Byte codes for opt-out state: none, local, grid, or general OptOut at 3.
 */
namespace RenriLia.Matter.Models.Enums.DeviceEnergyManagement
{
    public enum OptOutStateEnum : byte
    {
        NoOptOut = 0x00,
        LocalOptOut = 0x01,
        GridOptOut = 0x02,
        OptOut = 0x03,
    }
}
