/*
 * Byte codes for a device's regulatory location: indoor, outdoor, or both.
 */
namespace RenriLia.Matter.Models.Enums.GeneralCommissioning
{
    public enum RegulatoryLocationTypeEnum : byte
    {
        Indoor = 0x00,
        Outdoor = 0x01,
        IndoorOutdoor = 0x02,
    }
}
