/*
 * Byte codes for network interface types, from unspecified at zero to Thread at four.
 */
namespace RenriLia.Matter.Models.Enums.GeneralDiagnostics
{
    public enum InterfaceTypeEnum : byte
    {
        Unspecified = 0x00,
        WiFi = 0x01,
        Ethernet = 0x02,
        Cellular = 0x03,
        Thread = 0x04,
    }
}
