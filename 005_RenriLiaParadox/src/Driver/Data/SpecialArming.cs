/*
 * Special arming kinds are numbered 0 to 8 by position; FutureUse1 and FutureUse2 hold places 6
 * and 7.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum SpecialArming
    {
        AutoArming,
        ArmingWinload,
        LateToClose,
        NoMovementArming,
        PartialArming,
        OneTouchArming,
        FutureUse1,
        FutureUse2,
        VoiceModuleArming
    }
}
