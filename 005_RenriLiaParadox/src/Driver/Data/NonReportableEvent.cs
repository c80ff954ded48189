/*
 * Fifteen non-reportable event kinds are numbered 0 to 14 by position, so Midnight is 9; inserting
 * or reordering members shifts every later value.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum NonReportableEvent
    {
        TLMTrouble,
        SmokeDetectorReset,
        ArmWithNoEntryDelay,
        ArmInStayMode,
        ArmInAwayMode,
        FullMrmWhenInStayMode,
        VoiceModuleAccess,
        RemoteControlAccess,
        PcFailToCommunicate,
        Midnight,
        NEwareUserLogin,
        NEwareUserLogout,
        UserInitiatedCallup,
        ForceAnswer,
        ForceHangup
    }
}
