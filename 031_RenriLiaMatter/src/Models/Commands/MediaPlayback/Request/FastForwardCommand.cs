/*
 * Request model carrying one flag, AudioAdvanceUnmuted, which the constructor sets and callers may
 * change later.
 */
namespace RenriLia.Matter.Models.Commands.MediaPlayback.Request
{
    public class FastForwardCommand
    {
        public FastForwardCommand(bool audioAdvanceUnmuted)
        {
            AudioAdvanceUnmuted = audioAdvanceUnmuted;
        }
        public bool AudioAdvanceUnmuted { get; set; }
    }
}
