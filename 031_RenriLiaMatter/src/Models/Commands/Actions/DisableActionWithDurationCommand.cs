/*
 * Disable request carrying a duration; action ID, invoke ID and duration all pass straight to
 * DurationCommand.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class DisableActionWithDurationCommand
        : DurationCommand
    {
        public DisableActionWithDurationCommand(
            ushort actionID,
            uint invokeID,
            uint duration)
            : base(actionID, invokeID, duration)
        {
        }
    }
}
