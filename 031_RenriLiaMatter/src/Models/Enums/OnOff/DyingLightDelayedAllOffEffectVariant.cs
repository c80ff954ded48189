/*
 * Holds the same variant names as DelayedAllOffEffectVariantEnum, each shifted up by one, so
 * casting numerically between the two changes the meaning.
 */
namespace RenriLia.Matter.Models.Enums.OnOff
{
    public enum DyingLightDelayedAllOffEffectVariant : byte
    {
        DyingLightFadeOff = 0x00,
        DelayedOffFastFade = 0x01,
        NoFade = 0x02,
        DelayedOffSlowFade = 0x03,
    }
}
