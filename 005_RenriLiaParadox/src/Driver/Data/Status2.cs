/*
 * Eight further status flags are numbered 0 to 7 by position, from Ready at 0 to KeypadLockout at
 * 7.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum Status2
    {
        Ready,
        ExitDelay,
        EntryDelay,
        SystemInTrouble,
        AlarmInMemory,
        ZonesBypassed,
        BypassMasterInstallerProgramming,
        KeypadLockout
    }
}
