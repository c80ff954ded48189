/*
 * Each member's value is its letter's character code, so Force is 70 ('F') and casting that
 * character gives Force.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum ArmType
    {
        Regular = (int)'A',
        Force = (int)'F',
        Stay = (int)'S',
        Instant = (int)'I'
    }
}
