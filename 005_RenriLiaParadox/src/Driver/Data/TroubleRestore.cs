/*
 * Restore kinds match TroubleEvent one to one, so each member name has an equal value in both
 * enums.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum TroubleRestore 
    {
        TlmTrouble,
        AcFailure,
        BatteryFailure,
        AuxiliaryCurrentLimit,
        BellCurrentLimit,
        BellAbsent,
        ClockTrouble,
        GlobalFireLoop
    }
}
