/*
 * Names the user to clear by a ushort index, which is passed through without validation.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class ClearUserCommand
    {
        public ClearUserCommand(ushort userIndex)
        {
            UserIndex = userIndex;
        }

        public ushort UserIndex { get; set; }
    }
}
