namespace RenriLia.Matter.Models.Enums.ICDManagement
{
    /// <summary>
    /// SIT is 0x00 and LIT is 0x01. These names are used as they stand.
    /// </summary>
    public enum OperatingModeEnum : byte
    {
        /// <summary>
        /// If permitted by the ICD implementation, this operating mode has the ICD node sending
        /// only unicast messages to any check-in client until it has notified any check-in client
        /// of an event, or until the Stay Active Duration interval has expired
        /// </summary>
        SIT = 0x00,

        /// <summary>
        /// This operating mode has the ICD node sending only unicast messages to any check-in client
        /// during the initial Stay Active Duration interval after wake-up. Subsequently, as defined by
        /// the key refresh interval, the ICD node can send multicast messages to a Group.
        /// </summary>
        LIT = 0x01,
    }
}
