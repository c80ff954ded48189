namespace ObdaLio.Common.Enums
{
    /// <summary>Equalizer bands (sent by name).</summary>
    public enum AlexaSupportedEqualizerBands
    {
        BASS,
        MIDRANGE,
        TREBLE
    }
}
