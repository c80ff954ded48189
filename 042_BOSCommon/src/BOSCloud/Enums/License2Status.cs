namespace BOSCloud.Enums
{
    /// <summary>What the vendor cloud answered about this server's licence.</summary>
    public enum License2Status
    {
        /// <summary>The cloud could not be asked or gave no readable answer.</summary>
        Invalid,
        Ok,
        NotRegistered,
        NotValid,
        Expired,
        Disabled,
    }
}
