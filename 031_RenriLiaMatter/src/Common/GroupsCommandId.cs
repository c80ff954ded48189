namespace RenriLia.Matter
{
    /// <summary>Commands of the Groups cluster (Matter command ids).</summary>
    public enum GroupsCommandId : byte
    {
        AddGroup = 0x00,
        ViewGroup = 0x01,
        GetGroupMembership = 0x02,
        RemoveGroup = 0x03,
        RemoveAllGroups = 0x04,
        AddGroupIfIdentifying = 0x05,
    }
}
