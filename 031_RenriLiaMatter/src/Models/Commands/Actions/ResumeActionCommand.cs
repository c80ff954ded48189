/*
 * Resume request that carries only the action ID and invoke ID from ActionCommand.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class ResumeActionCommand
        : ActionCommand
    {
        public ResumeActionCommand(
            ushort actionID,
            uint invokeID)
            : base(actionID, invokeID)
        {
        }
    }
}
