/*
 * Stop request holding only the inherited action ID and invoke ID.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class StopActionCommand
        : ActionCommand
    {
        public StopActionCommand(
            ushort actionID,
            uint invokeID)
            : base(actionID, invokeID)
        {
        }
    }
}
