namespace ObdaLio.Common.Enums
{
    /// <summary>Direction of an AdjustBands level change.</summary>
    public enum AlexaBandLevelDirection
    {
        UP,
        DOWN
    }
}
