namespace RenriLia.Matter.Models.Enums.ContentAppObserver
{
    /// <summary>
    /// Only two outcomes are defined, so any reply other than Success means the message data did
    /// not parse.
    /// </summary>
    public enum StatusEnum : byte
    {
        /// <summary>
        /// Indicates successful command processing
        /// </summary>
        Success = 0x00,

        /// <summary>
        /// ContentAppMessage.Data not in expected format
        /// </summary>
        UnexpectedData = 0x01,
    }
}
