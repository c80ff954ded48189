/*
 * Special event kinds are numbered 0 to 7 by position; FutureUse holds 3, so WinloadIn and
 * WinloadOut stay at 4 and 5.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum SpecialEvents
    {
        PowerUpAfterTotalPowerDown,
        SoftwareReset,
        TestReport,
        FutureUse,
        WinloadIn,
        WinloadOut,
        InstallerInProgramming,
        InstallerOutOfProgramming
    }
}
