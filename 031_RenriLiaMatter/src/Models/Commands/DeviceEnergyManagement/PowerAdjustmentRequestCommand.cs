using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;

namespace RenriLia.Matter.Models.Commands.DeviceEnergyManagement
{
    /// <summary>
    /// Represents the request command used to adjust the power of a device in the energy management system.
    /// This command includes details such as the power, duration and cause of modification.
    /// </summary>
    public class PowerAdjustmentRequestCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerAdjustmentRequestCommand"/> class.
        /// </summary>
        /// <param name="power">New value to use for PowerAdjustmentCapabilityStruct.MinPower and/or PowerAdjustmentCapabilityStruct.MaxPower.</param>
        /// <param name="duration">The duration in seconds for which the adjustment should apply.</param>
        /// <param name="adjustmentCause">The reason for the modification.</param>
        public PowerAdjustmentRequestCommand(long power, uint duration, AdjustmentCauseEnum adjustmentCause)
        {
            // Power is a signed long, so a negative value can be stored; its meaning and unit are
            // set by the enum and struct named in the docs.
            Power = power;
            // Duration is in seconds, for example 900 for fifteen minutes; zero is not rejected
            // here.
            Duration = duration;
            // The cause is stored without validation and explains why power is being adjusted.
            AdjustmentCause = adjustmentCause;
        }

        /// <summary>
        /// New value to use for PowerAdjustmentCapabilityStruct.MinPower and/or PowerAdjustmentCapabilityStruct.MaxPower.
        /// </summary>
        public long Power { get; set; }

        /// <summary>
        /// The duration in seconds for which the adjustment should apply.
        /// </summary>
        public uint Duration { get; set; }

        /// <summary>
        /// The reason for the modification.
        /// Represents the possible causes for an adjustment to an energy forecast. This enum is used in relation with 
        /// commands like PauseRequest, ResumeRequest, and ModifyForecastRequest to specify why the adjustment is being requested.
        /// </summary>
        public AdjustmentCauseEnum AdjustmentCause { get; set; }
    }
}
