using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.DeviceEnergyManagement
{
    /// <summary>
    /// Each member names what a cost value measures, so values of different types cannot be added
    /// together.
    /// </summary>
    public enum CostTypeEnum : byte
    {
        /// <summary>
        /// Financial cost
        /// </summary>
        [Description("Financial cost")]
        Financial = 0x00,

        /// <summary>
        /// Grid CO2e grams cost
        /// </summary>
        [Description("Grid CO2e grams cost")]
        GHGEmissions = 0x01,

        /// <summary>
        /// Consumer comfort impact cost
        /// </summary>
        [Description("Consumer comfort impact cost")]
        Comfort = 0x02,

        /// <summary>
        /// Temperature impact cost
        /// </summary>
        [Description("Temperature impact cost")]
        Temperature = 0x03,
    }
}
