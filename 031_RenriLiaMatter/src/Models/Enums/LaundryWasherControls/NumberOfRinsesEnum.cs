/*
 * Byte codes for the washer rinse count, from None at zero to Max at three.
 */
namespace RenriLia.Matter.Models.Enums.LaundryWasherControls
{
    public enum NumberOfRinsesEnum : byte
    {
        None = 0x00,
        Normal = 0x01,
        Extra = 0x02,
        Max = 0x03
    }
}
