/*
 * Speaker property names for mute and volume, and the directives that set or adjust them.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaSpeakerConstants
    {
        public const string Muted = "muted";
        public const string Volume = "volume";
        public const string SetVolume = "SetVolume";
        public const string AdjustVolume = "AdjustVolume";
        public const string Mute = "mute";
        public const string SetMute = "SetMute";
    }
}
