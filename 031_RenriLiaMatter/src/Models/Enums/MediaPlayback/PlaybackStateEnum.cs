/*
 * Byte-backed playback states, where the default value 0 is Playing and not NotPlaying.
 */
namespace RenriLia.Matter.Models.Enums.MediaPlayback
{
    public enum PlaybackStateEnum : byte
    {
        Playing = 0,
        Paused = 1,
        NotPlaying = 2,
        Buffering = 3,
    }
}
