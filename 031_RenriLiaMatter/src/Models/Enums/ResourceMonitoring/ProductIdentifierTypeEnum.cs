/*
 * Byte-backed product identifier kinds 0 to 4, with UPC as the default value 0.
 */
namespace RenriLia.Matter.Models.Enums.ResourceMonitoring
{
    public enum ProductIdentifierTypeEnum : byte
    {
        UPC = 0,
        GTIN8 = 1,
        EAN = 2,
        GTIN14 = 3,
        OEM = 4,
    }
}
