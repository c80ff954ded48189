/*
 * Distance units, with None as the default zero value.
 */
namespace SollaRex.Common.Enums
{
    public enum DistanceEnum
    {
        None,
        KILOMETERS,
        MILES
    }
}
