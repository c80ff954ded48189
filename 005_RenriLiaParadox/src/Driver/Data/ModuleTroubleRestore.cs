/*
 * Restore kinds mirror ModuleTrouble member for member, so each name has the same value, 0 to 8,
 * in both enums.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum ModuleTroubleRestore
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
