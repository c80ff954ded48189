/*
 * Instant action request carrying just the inherited action ID and invoke ID.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class InstantActionCommand
        : ActionCommand
    {
        public InstantActionCommand(
            ushort actionID,
            uint invokeID)
            : base(actionID, invokeID)
        {
        }
    }
}
