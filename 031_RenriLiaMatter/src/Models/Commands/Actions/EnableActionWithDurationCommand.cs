/*
 * Enable request with a duration, passing action ID, invoke ID and duration unchanged to
 * DurationCommand.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class EnableActionWithDurationCommand
        : DurationCommand
    {
        public EnableActionWithDurationCommand(
            ushort actionID,
            uint invokeID,
            uint duration)
            : base(actionID, invokeID, duration)
        {
        }
    }
}
