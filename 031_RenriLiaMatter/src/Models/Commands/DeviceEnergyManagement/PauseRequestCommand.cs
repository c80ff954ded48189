using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;

namespace RenriLia.Matter.Models.Commands.DeviceEnergyManagement
{
    /// <summary>
    /// Represents the request command used to pause energy management operation for a specified duration.
    /// This command includes the duration of the pause and the reason (cause) for the pause request.
    /// </summary>
    public class PauseRequestCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PauseRequestCommand"/> class.
        /// </summary>
        /// <param name="duration">The duration in seconds for which the operation should be paused.</param>
        /// <param name="cause">The reason for the pause, represented by an <see cref="AdjustmentCauseEnum"/> value.</param>
        public PauseRequestCommand(uint duration, AdjustmentCauseEnum cause)
        {
            // Duration is in seconds; a uint allows up to about 136 years, so 3600 means one hour.
            // Zero is not rejected here.
            Duration = duration;
            // The cause is stored as given.
            Cause = cause;
        }

        /// <summary>
        /// The duration in seconds for which the operation should be paused.
        /// </summary>
        public uint Duration { get; set; }

        /// <summary>
        /// Indicates the reason for the pause request, represented by an <see cref="AdjustmentCauseEnum"/> value.
        /// </summary>
        public AdjustmentCauseEnum Cause { get; set; }
    }
}
