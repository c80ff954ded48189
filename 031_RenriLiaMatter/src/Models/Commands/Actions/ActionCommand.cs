/*
 * Base payload holding a 16-bit action ID and a 32-bit invoke ID, set through the constructor that
 * the action command subclasses call.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class ActionCommand
    {
        public ActionCommand(
            ushort actionID,
            uint invokeID)
        {
            ActionID = actionID;
            InvokeID = invokeID;
        }

        public ushort ActionID { get; set; }
        public uint InvokeID { get; set; }
    }
}
