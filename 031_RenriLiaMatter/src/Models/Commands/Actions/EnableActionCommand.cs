/*
 * Enable request with only the action ID and invoke ID inherited from ActionCommand.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class EnableActionCommand
        : ActionCommand
    {
        public EnableActionCommand(
            ushort actionID,
            uint invokeID)
            : base(actionID, invokeID)
        {
        }
    }
}
