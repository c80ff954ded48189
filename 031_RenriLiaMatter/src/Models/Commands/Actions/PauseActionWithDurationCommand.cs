/*
 * Pause request with a duration; all three arguments go unchanged to the DurationCommand
 * constructor.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class PauseActionWithDurationCommand
        : DurationCommand
    {
        public PauseActionWithDurationCommand(
            ushort actionID,
            uint invokeID,
            uint duration)
            : base(actionID, invokeID, duration)
        {
        }
    }
}
