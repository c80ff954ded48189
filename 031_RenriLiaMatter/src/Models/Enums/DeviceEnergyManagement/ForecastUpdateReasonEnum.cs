namespace RenriLia.Matter.Models.Enums.DeviceEnergyManagement
{
    /// <summary>
    /// Lets a listener tell the source of a forecast change without comparing forecasts.
    /// </summary>
    public enum ForecastUpdateReasonEnum : byte
    {
        /// <summary>
        /// The ESA updated the forecast for internal reasons
        /// </summary>
        InternalOptimization = 0x00,
        /// <summary>
        /// A Local end-user has updated the forecast
        /// </summary>
        LocalOptimization = 0x01,
        /// <summary>
        /// The forecast has been updated as per a communication from the cloud-based Grid
        /// </summary>
        GridOptimization = 0x02,
    }
}
