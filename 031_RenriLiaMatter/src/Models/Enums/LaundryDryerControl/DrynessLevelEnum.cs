/*
 * Byte codes for dryer dryness levels, ordered from Low at zero up to Max.
 */
namespace RenriLia.Matter.Models.Enums.LaundryDryerControl
{
    public enum DrynessLevelEnum : byte
    {
        Low = 0x00,
        Normal = 0x01,
        Extra = 0x02,
        Max = 0x03
    }
}
