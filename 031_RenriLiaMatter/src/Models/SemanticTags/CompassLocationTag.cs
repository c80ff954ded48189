/*
 * Semantic tag bytes for the eight compass points, running clockwise from North at 0 to NorthWest
 * at 7.
 */
namespace RenriLia.Matter.Models.SemanticTags;

/// <summary>Tag bytes for CommonCompassLocation.</summary>
public enum CompassLocationTag : byte
{
    North = 0x00,
    NorthEast = 0x01,
    East = 0x02,
    SouthEast = 0x03,
    South = 0x04,
    SouthWest = 0x05,
    West = 0x06,
    NorthWest = 0x07,
}
