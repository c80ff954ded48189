/*
 * Request model that carries one unsigned 16-bit frequency, set by the constructor and settable
 * afterward.
 */
namespace RenriLia.Matter.Models.Commands.LevelControl.Request
{
    public class MoveToClosestFrequencyCommand
    {
        public MoveToClosestFrequencyCommand(ushort frequency)
        {
            Frequency = frequency;
        }
        public ushort Frequency { get; set; }
    }
}
