/*
 * Module trouble kinds are numbered 0 to 8 in declaration order; ModuleTroubleRestore repeats this
 * order, so matching members share values.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum ModuleTrouble
    {
        CombusFault,
        ModuleTamper,
        RomRamError,
        TlmTrouble,
        FailToCommunicate,
        PrinterFault,
        AcFailure,
        BatteryFailure,
        AuxiliaryFailure
    }
}
