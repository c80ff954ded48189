/*
 * Six special alarm kinds are numbered 0 to 5 in declaration order.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum SpecialAlarm
    {
        EmergencyPanic,
        MedicalPanic,
        FirePanic,
        RecentClosing,
        PoliceCode,
        GlobalShutdown
    }
}
