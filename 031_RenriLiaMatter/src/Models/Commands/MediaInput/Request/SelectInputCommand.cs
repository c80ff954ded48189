/*
 * Request model holding only the byte index of the input to select.
 */
namespace RenriLia.Matter.Models.Commands.MediaInput.Request
{
    public class SelectInputCommand
    {
        public SelectInputCommand(byte index)
        {
            Index = index;
        }
        public byte Index { get; set; }
    }
}
