/*
 * Start request holding just the inherited action ID and invoke ID.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class StartActionCommand
        : ActionCommand
    {
        public StartActionCommand(
            ushort actionID,
            uint invokeID)
            : base(actionID, invokeID)
        {
        }
    }
}
