/*
 * Request model holding just the string ID of the text track to activate.
 */
namespace RenriLia.Matter.Models.Commands.MediaPlayback.Request
{
    public class ActiveTextTrackCommand
    {
        public ActiveTextTrackCommand(string trackId)
        {
            TrackID = trackId;
        }

        public string TrackID { get; set; }
    }
}
