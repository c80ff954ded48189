/*
 * Request model holding one unsigned 64-bit playback position.
 */
namespace RenriLia.Matter.Models.Commands.MediaPlayback.Request
{
    public class SeekCommand
    {
        public SeekCommand(ulong position)
        {
            Position = position;
        }
        public ulong Position { get; set; }
    }
}
