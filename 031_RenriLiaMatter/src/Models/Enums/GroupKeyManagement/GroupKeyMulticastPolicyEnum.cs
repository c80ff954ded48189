namespace RenriLia.Matter.Models.Enums.GroupKeyManagement
{
    /// <summary>
    /// This enumeration is used to define the MulticastPolicy field that configures sending of group messages.
    /// </summary>
    public enum GroupKeyMulticastPolicyEnum : byte
    {
        /// <summary>
        /// PerGroupID sends to each group's own address. AllNodes sends to every node.
        /// </summary>
        PerGroupID = 0x00,
        AllNodes = 0x01,
    }
}
