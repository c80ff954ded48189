/*
 * Special disarm kinds are numbered 0 to 8 by position; the three FutureUse members hold 5 to 7,
 * which keeps VoiceModuleDisarming at 8.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum SpecialDisarmEvents
    {
        AutoArmCancelled,
        OneTouchInstantDisarm,
        DisarmingWithWinload,
        DisarmingWithWinloadAfterAlarm,
        WinloadCancelledAlarm,
        FutureUse1,
        FutureUse2,
        FutureUse3,
        VoiceModuleDisarming
    }
}
