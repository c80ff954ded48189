/*
 * Eight more status flags are numbered 0 to 7 by position; the trailing comma after
 * ZoneSupervisionTrouble adds no member.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum Status3 
    {
        IntellizoneDelayEngaged,
        FireDelayEngaged,
        AutoArm,
        ArmingWithVoiceModule,
        Tamper,
        ZoneLowBattery,
        FireLoopTrouble,
        ZoneSupervisionTrouble,
    }
}
