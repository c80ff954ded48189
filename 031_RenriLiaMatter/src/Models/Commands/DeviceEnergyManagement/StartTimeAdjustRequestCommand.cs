using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;

namespace RenriLia.Matter.Models.Commands.DeviceEnergyManagement
{
    /// <summary>
    /// Represents the request command used to adjust the start time of a forecast in the energy management system.
    /// This command includes details such as the requestedStartTime and cause of modification.
    /// </summary>
    public class StartTimeAdjustRequestCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartTimeAdjustRequestCommand"/> class.
        /// </summary>
        /// <param name="requestedStartTime">The requested start time.</param>
        /// <param name="cause">The reason for the modification.</param>
        public StartTimeAdjustRequestCommand(uint requestedStartTime, AdjustmentCauseEnum cause)
        {
            // The property's name differs from the parameter name, so keep both in step when
            // renaming. The value is stored unchecked.
            RequestedStartTimeAdjustRequest = requestedStartTime;
            // The cause is stored as given.
            Cause = cause;
        }

        /// <summary>
        /// The requested start time.
        /// </summary>
        public uint RequestedStartTimeAdjustRequest { get; set; }

        /// <summary>
        /// The reason for the modification.
        /// Represents the possible causes for an adjustment to an energy forecast. This enum is used in relation with 
        /// commands like PauseRequest, ResumeRequest, and ModifyForecastRequest to specify why the adjustment is being requested.
        /// </summary>
        public AdjustmentCauseEnum Cause { get; set; }
    }
}
