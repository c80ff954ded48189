namespace RenriLia.Matter.Models.Enums.OTASoftwareUpdateRequestor
{
    /// <summary>
    /// Matter UpdateState (values as the Matter specification numbers them).
    /// </summary>
    public enum UpdateState : byte
    {
        Unknown = 0,
        Idle = 1,
        Querying = 2,
        DelayedOnQuery = 3,
        Downloading = 4,
        Applying = 5,
        DelayedOnApply = 6,
        RollingBack = 7,
        DelayedOnUserConsent = 8,
    }
}
