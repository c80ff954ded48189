/*
 * Request model naming an audio track by its string ID, with an optional byte output index that
 * may stay null.
 */
namespace RenriLia.Matter.Models.Commands.MediaPlayback.Request
{
    public class ActivateAudioTrackCommand
    {
        public ActivateAudioTrackCommand(string trackId, byte? audioOutputIndex)
        {
            TrackID = trackId;
            AudioOutputIndex = audioOutputIndex;
        }
        public string TrackID { get; set; }
        public byte? AudioOutputIndex { get; set; }
    }
}
