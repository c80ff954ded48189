/*
 * Disable request that adds nothing to the action ID and invoke ID inherited from ActionCommand.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class DisableActionCommand
        : ActionCommand
    {
        public DisableActionCommand(
            ushort actionID,
            uint invokeID)
            : base(actionID, invokeID)
        {
        }
    }
}
