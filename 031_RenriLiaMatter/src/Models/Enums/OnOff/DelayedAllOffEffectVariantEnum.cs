/*
 * Byte-backed variants of the delayed all-off effect, numbered 0x00 through 0x02.
 */
namespace RenriLia.Matter.Models.Enums.OnOff
{
    public enum DelayedAllOffEffectVariantEnum : byte
    {
        DelayedOffFastFade = 0x00,
        NoFade = 0x01,
        DelayedOffSlowFade = 0x02,
    }
}
