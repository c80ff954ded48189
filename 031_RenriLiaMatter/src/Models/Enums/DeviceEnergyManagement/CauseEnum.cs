/*
 * Byte codes naming causes in device energy management, from normal completion to cancellation.
 */
namespace RenriLia.Matter.Models.Enums.DeviceEnergyManagement
{
    public enum CauseEnum : byte
    {
        NormalCompletion = 0x00,
        Offline = 0x01,
        Fault = 0x02,
        UserOptOut = 0x03,
        Cancelled = 0x04,
    }
}
