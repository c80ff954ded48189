/*
 * Directive names for media playback: play, pause, stop, start over, previous, next, rewind and
 * fast forward.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaPlaybackControllerConstants
    {
        public const string Play = "Play";
        public const string Pause = "Pause";
        public const string Stop = "Stop";
        public const string StartOver = "StartOver";
        public const string Previous = "Previous";
        public const string Next = "Next";
        public const string Rewind = "Rewind";
        public const string FastForward = "FastForward";
    }
}
