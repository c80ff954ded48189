/*
 * Start request with a duration, handing action ID, invoke ID and duration unchanged to
 * DurationCommand.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class StartActionWithDurationCommand
        : DurationCommand
    {
        public StartActionWithDurationCommand(
            ushort actionID,
            uint invokeID,
            uint duration)
            : base(actionID, invokeID, duration)
        {
        }
    }
}
