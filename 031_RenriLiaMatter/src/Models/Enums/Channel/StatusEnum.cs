namespace RenriLia.Matter.Models.Enums.Channel
{
    /// <summary>
    /// Response status for the LoadLineup command
    /// </summary>
    public enum StatusEnum : byte
    {
        /// <summary>
        /// Code returned when the LoadLineup lookup found exactly one lineup.
        /// </summary>
        Success = 0x00,
        /// <summary>
        /// Distinct from NoMatches so callers can tell an ambiguous lookup from one that found
        /// nothing.
        /// </summary>
        MultipleMatches = 0x01,
        NoMatches = 0x02,
    }
}
