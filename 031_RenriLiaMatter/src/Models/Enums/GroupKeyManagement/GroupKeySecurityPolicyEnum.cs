namespace RenriLia.Matter.Models.Enums.GroupKeyManagement
{
    /// <summary>
    /// The summaries below describe the expected behaviour for each policy.
    /// </summary>
    public enum GroupKeySecurityPolicyEnum : byte
    {
        /// <summary>
        /// TrustFirst means it requires groups to bind keys before sending messages to the group
        /// </summary>
        TrustFirst = 0x00,
        /// <summary>
        /// CacheAndSync allows groups to send messages to a group with a KeySetID of 0 which means use an existing key
        /// </summary>
        CacheAndSync = 0x01,
    }
}
