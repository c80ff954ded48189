/*
 * Byte-coded ESA states: offline, online, fault, active power adjustment or paused.
 */
namespace RenriLia.Matter.Models.Enums.DeviceEnergyManagement
{
    public enum ESAStateEnum : byte
    {
        Offline = 0x00,
        Online = 0x01,
        Fault = 0x02,
        PowerAdjustActive = 0x03,
        Paused = 0x04,
    }
}
