/*
 * A byte-sized category for clusters; an unset field of this type reads as Utility (0), not
 * Unknown (10).
 */
namespace RenriLia.Matter.Common
{
    public enum ClusterType : byte
    {
        Unknown = 10,
        Utility = 0,
        Application = 1,
    }
}
