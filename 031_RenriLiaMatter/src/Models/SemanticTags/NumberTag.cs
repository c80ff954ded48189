/*
 * Semantic tag bytes for the numbers zero through ten; each member's byte equals the number it
 * names.
 */
namespace RenriLia.Matter.Models.SemanticTags;

/// <summary>Tag bytes for CommonNumber.</summary>
public enum NumberTag : byte
{
    Zero = 0x00,
    One = 0x01,
    Two = 0x02,
    Three = 0x03,
    Four = 0x04,
    Five = 0x05,
    Six = 0x06,
    Seven = 0x07,
    Eight = 0x08,
    Nine = 0x09,
    Ten = 0x0A,
}
