using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;
using System.Collections.Generic;
using RenriLia.Matter.Models.Structs.DeviceEnergyManagement;

namespace RenriLia.Matter.Models.Commands.DeviceEnergyManagement
{
    /// <summary>
    /// Represents the request command used to request a constraint based forecast in the energy management system.
    /// This command includes details such as the constraints and cause of modification.
    /// </summary>
    public class RequestConstraintBasedForecastCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestConstraintBasedForecastCommand"/> class.
        /// </summary>
        /// <param name="constraints">A list of constraints which must be respected
        /// when adjusting and optimising energy usage.</param>
        /// <param name="cause">The reason for the modification.</param>
        public RequestConstraintBasedForecastCommand(List<ConstraintsStruct> constraints, AdjustmentCauseEnum cause)
        {
            // The list reference is kept, not copied, so edits the caller makes later change what
            // is sent. Null and empty lists are not rejected here.
            Constraints = constraints;
            // The cause is stored as given and explains why a new forecast is requested.
            Cause = cause;
        }

        /// <summary>
        /// A list of constraints which must be respected
        /// when adjusting and optimising energy usage.
        /// </summary>
        public List<ConstraintsStruct> Constraints { get; set; }

        /// <summary>
        /// The reason for the modification.
        /// Represents the possible causes for an adjustment to an energy forecast. This enum is used in relation with 
        /// commands like PauseRequest, ResumeRequest, and ModifyForecastRequest to specify why the adjustment is being requested.
        /// </summary>
        public AdjustmentCauseEnum Cause { get; set; }
    }
}
