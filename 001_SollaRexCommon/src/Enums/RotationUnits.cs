/*
 * Units for rotation amounts, either degrees or percent.
 */
namespace SollaRex.Common.Enums
{
    public enum RotationUnits
    {
        Degrees,
        Percent
    }
}
