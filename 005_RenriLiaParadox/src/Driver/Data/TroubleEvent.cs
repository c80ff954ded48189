/*
 * Trouble kinds are numbered 0 to 7; TroubleRestore lists the same names in the same order, so
 * they have the same values.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum TroubleEvent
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
