/*
 * Product colors numbered 0-20 in a byte; the default value 0 is Black.
 */
namespace RenriLia.Matter.Models.Enums.BasicInformation
{
    public enum ColorEnum : byte
    {
        Black = 0,
        Navy = 1,
        Green = 2,
        Teal = 3,
        Maroon = 4,
        Purple = 5,
        Olive = 6,
        Gray = 7,
        Blue = 8,
        Lime = 9,
        Aqua = 10,
        Red = 11,
        Fuchsia = 12,
        Yellow = 13,
        White = 14,
        /// <summary>
        /// From 15 onward, the values name metal finishes rather than plain colors.
        /// </summary>
        Nickel = 15,
        Chrome = 16,
        Brass = 17,
        Copper = 18,
        Silver = 19,
        Gold = 20,
    }
}
