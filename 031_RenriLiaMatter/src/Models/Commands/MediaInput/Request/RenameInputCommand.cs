/*
 * Request model pairing an input index from 0 to 255 with the new name for that input.
 */
namespace RenriLia.Matter.Models.Commands.MediaInput.Request
{
    public class RenameInputCommand
    {
        public RenameInputCommand(byte index, string name)
        {
            Index = index;
            Name = name;
        }
        public byte Index { get; set; }
        public string Name { get; set; }
    }
}
