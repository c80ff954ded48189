namespace BOSCommon.Data
{
    /// <summary>
    /// Access privileges of a user. Administrator has access to configuration, SuperUser to server
    /// logs and updates, User is a normal user, Guest can not change its authentication.
    /// </summary>
    public enum UserType
    {
        Administrator,
        SuperUser,
        User,
        Guest
    }
}
