/*
 * Instant action request that adds a 16-bit transition time; it derives from ActionCommand
 * directly rather than DurationCommand, so it has no Duration.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class InstantActionWithTransitionCommand
        : ActionCommand
    {
        public InstantActionWithTransitionCommand(
            ushort actionID,
            uint invokeID,
            ushort transitionTime)
            : base(actionID, invokeID)
        {
            TransitionTime = transitionTime;
        }

        public ushort TransitionTime { get; set; }
    }
}
