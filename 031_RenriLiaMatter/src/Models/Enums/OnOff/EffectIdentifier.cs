/*
 * Byte-backed identifiers that choose between the DelayedAllOff effect at 0 and DyingLight at 1.
 */
namespace RenriLia.Matter.Models.Enums.OnOff
{
    public enum EffectIdentifier : byte
    {
        DelayedAllOff = 0,
        DyingLight = 1,
    }
}
