/*
 * Request model holding one unsigned 32-bit amount of time to add.
 */
namespace RenriLia.Matter.Models.Commands.MicrowaveOvenControl
{
    public class AddMoreTimeCommand
    {
        public AddMoreTimeCommand(uint timeToAdd)
        {
            TimeToAdd = timeToAdd;
        }
        public uint TimeToAdd { get; set; }
    }
}
