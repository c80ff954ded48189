namespace RenriLia.Http.Common
{
    /// <summary>
    /// Defines parser types.
    /// </summary>
    public enum ParserTypeEnum
    {
        /// <summary>
        /// Json type.
        /// </summary>
        Json,

        /// <summary>
        /// Xml type.
        /// </summary>
        Xml,

        /// <summary>
        /// Text type.
        /// </summary>
        Text,

        /// <summary>
        /// Converted type.
        /// </summary>
        Converted
    }
}
