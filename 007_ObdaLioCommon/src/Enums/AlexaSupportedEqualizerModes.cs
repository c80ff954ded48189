namespace ObdaLio.Common.Enums
{
    /// <summary>Equalizer sound modes (sent by name).</summary>
    public enum AlexaSupportedEqualizerModes
    {
        MOVIE,
        MUSIC,
        NIGHT,
        SPORT,
        TV
    }
}
