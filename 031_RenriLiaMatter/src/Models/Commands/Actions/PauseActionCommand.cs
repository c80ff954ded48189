/*
 * Pause request with only the action ID and invoke ID from ActionCommand.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class PauseActionCommand
        : ActionCommand
    {
        public PauseActionCommand(
            ushort actionID,
            uint invokeID)
            : base(actionID, invokeID)
        {
        }
    }
}
