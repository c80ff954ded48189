/*
 * Property and directive names for equalizer bands and modes: set, adjust or reset bands, and set
 * a mode.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaEqualizerControllerConstants
    {
        public const string Bands = "bands";
        public const string Modes = "modes";
        public const string SetBands = "SetBands";
        public const string AdjustBands = "AdjustBands";
        public const string ResetBands = "ResetBands";
        public const string SetMode = "SetMode";
        public const string Mode = "mode";
    }
}
