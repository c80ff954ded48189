namespace RenriLia.Tasks
{
    /// <summary>
    /// Specifies what value to write average, min or max
    /// </summary>
    public enum WriteTypeEnum
    {
        /// <summary>
        /// Average is 0 and so the default of an unset field.
        /// </summary>
        Average,
        Maximum,
        Minimum
    }
}
