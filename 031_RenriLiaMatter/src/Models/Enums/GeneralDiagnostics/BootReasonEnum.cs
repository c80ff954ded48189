namespace RenriLia.Matter.Models.Enums.GeneralDiagnostics
{
    /// <summary>
    /// Matter BootReasonEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum BootReasonEnum : byte
    {
        Unspecified = 0,
        PowerOnReboot = 1,
        BrownOutReset = 2,
        SoftwareWatchdogReset = 3,
        HardwareWatchdogReset = 4,
        SoftwareUpdateCompleted = 5,
        SoftwareReset = 6,
    }
}
