/*
 * Extends ActionCommand with a 32-bit duration; the base sets the two IDs before this constructor
 * stores Duration.
 */
namespace RenriLia.Matter.Models.Commands.Actions
{
    public class DurationCommand:
        ActionCommand
    {

        public DurationCommand(
            ushort actionID,
            uint invokeID,
            uint duration)
            : base(actionID, invokeID)
        {
            Duration = duration;
        }

        public uint Duration { get; set; }
    }
}
