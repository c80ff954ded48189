namespace BOSCommon.Node.Interfaces
{
    /// <summary>
    /// A node whose value may only move within limits that it knows at run time (a variable group:
    /// the range all its members accept).
    /// </summary>
    public interface IValueLimitsProvider
    {
        /// <summary>
        /// The limits of the named value; false when it has none.
        /// </summary>
        bool TryGetValueLimits(string valueName, out double min, out double max);
    }
}
