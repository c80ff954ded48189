using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.EnergyPreference
{
    /// <summary>
    /// Each member names what the user wants the device to favour. The values carry no ranking.
    /// </summary>
    public enum EnergyPriorityEnum : byte
    {
        /// <summary>
        /// User Comfort
        /// </summary>
        [Description("User Comfort")]
        Comfort = 0x00,

        /// <summary>
        /// Speed of operation
        /// </summary>
        [Description("Speed of operation")]
        Speed = 0x01,

        /// <summary>
        /// Amount of Energy consumed by the device
        /// </summary>
        [Description("Amount of Energy consumed by the device")]
        Efficiency = 0x02,

        /// <summary>
        /// Amount of water consumed by the device
        /// </summary>
        [Description("Amount of water consumed by the device")]
        WaterConsumption = 0x03,
    }
}
