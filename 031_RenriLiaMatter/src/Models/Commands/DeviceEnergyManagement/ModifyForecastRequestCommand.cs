using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;
using System.Collections.Generic;
using RenriLia.Matter.Models.Structs.DeviceEnergyManagement;

namespace RenriLia.Matter.Models.Commands.DeviceEnergyManagement
{
    /// <summary>
    /// Represents the request command used to modify a forecast in the energy management system.
    /// This command includes details such as the forecast ID, slot adjustments and cause of modification.
    /// </summary>
    public class ModifyForecastRequestCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyForecastRequestCommand"/> class.
        /// </summary>
        /// <param name="forecastID">The unique identifier of the forecast to be modified.</param>
        /// <param name="slotAdjustments">A list of adjustments to be applied to the forecast slots.</param>
        /// <param name="cause">The reason for the modification.</param>
        public ModifyForecastRequestCommand(uint forecastID, List<SlotAdjustmentStruct> slotAdjustments, AdjustmentCauseEnum cause)
        {
            // The ID is a uint and is stored without checking that the forecast exists.
            ForecastID = forecastID;
            // The list reference is kept as given, so later changes to that list show up in this
            // command. A null list is not rejected.
            SlotAdjustments = slotAdjustments;
            // The cause is stored without validation and tells the device why the forecast is
            // being changed.
            Cause = cause;
        }

        /// <summary>
        /// The unique identifier of the forecast to be modified.
        /// </summary>
        public uint ForecastID { get; set; }

        /// <summary>
        /// A list of adjustments to be applied to the forecast slots.
        /// </summary>
        public List<SlotAdjustmentStruct> SlotAdjustments { get; set; }

        /// <summary>
        /// The reason for the modification.
        /// Represents the possible causes for an adjustment to an energy forecast. This enum is used in relation with 
        /// commands like PauseRequest, ResumeRequest, and ModifyForecastRequest to specify why the adjustment is being requested.
        /// </summary>
        public AdjustmentCauseEnum Cause { get; set; }
    }
}
