/*
 * Kinds of appliance a device energy management value can name, each stored as one byte.
 */
namespace RenriLia.Matter.Models.Enums.DeviceEnergyManagement
{
    /// <summary>
    /// Matter ESATypeEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum ESATypeEnum : byte
    {
        EVSE = 0,
        SpaceHeating = 1,
        WaterHeating = 2,
        SpaceCooling = 3,
        SpaceHeatingCooling = 4,
        BatteryStorage = 5,
        SolarPV = 6,
        FridgeFreezer = 7,
        WashingMachine = 8,
        Dishwasher = 9,
        Cooking = 10,
        HomeWaterPump = 11,
        IrrigationWaterPump = 12,
        PoolPump = 13,
        /// <summary>
        /// Other sits at 255 rather than 14, so bytes 14 to 254 name no member.
        /// </summary>
        Other = 255,
    }
}
