/*
 * Request model with the same single AudioAdvanceUnmuted flag as the fast-forward request.
 */
namespace RenriLia.Matter.Models.Commands.MediaPlayback.Request
{
    public class RewindCommand
    {
        public RewindCommand(bool audioAdvanceUnmuted)
        {
            AudioAdvanceUnmuted = audioAdvanceUnmuted;
        }
        public bool AudioAdvanceUnmuted { get; set; }
    }
}
