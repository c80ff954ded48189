/*
 * A single byte-backed variant, DyingLightFadeOff at 0, which is also the default value.
 */
namespace RenriLia.Matter.Models.Enums.OnOff
{
    public enum DyingLightEffectVariant : byte
    {
        DyingLightFadeOff = 0x00,
    }
}
