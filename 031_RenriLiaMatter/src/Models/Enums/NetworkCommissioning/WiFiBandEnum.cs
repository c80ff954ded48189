/*
 * Wi-Fi bands as byte values 0 to 5; WIFI_1G comes last at 5, after WIFI_60G.
 */
namespace RenriLia.Matter.Models.Enums.NetworkCommissioning
{
    public enum WiFiBandEnum : byte
    {
        WIFI_2G4 = 0,
        WIFI_3G65 = 1,
        WIFI_5G = 2,
        WIFI_6G = 3,
        WIFI_60G = 4,
        WIFI_1G = 5,
    }
}
