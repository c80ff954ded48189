namespace RenriLia.Matter.Models.Enums.Channel
{
    /// <summary>
    /// Byte-backed so each member's value is the exact code exchanged with the device; renumbering
    /// breaks decoding.
    /// </summary>
    public enum ChannelTypeEnum : byte
    {
        /// <summary>
        /// Satellite type
        /// </summary>
        Satellite = 0x00,

        /// <summary>
        /// Cable type
        /// </summary>
        Cable = 0x01,

        /// <summary>
        /// Terrestrial type
        /// </summary>
        Terrestrial = 0x02,

        /// <summary>
        /// Over-the-top type
        /// </summary>
        OTT = 0x03,
    }
}
