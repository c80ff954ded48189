/*
 * Partition status letters are stored as character codes, so Disarmed is 68 ('D') and casting a
 * received character gives the matching member.
 */
using RenriLia.Paradox.Driver.Data;

namespace RenriLia.Paradox.Driver.Data
{
    public enum PartitionStatus
    {
        Disarmed = (int)'D',
        Armed = (int)'A',
        ForceArmed = (int)'F',
        Stay = (int)'S',
        Instant = (int)'I'
    }
}
