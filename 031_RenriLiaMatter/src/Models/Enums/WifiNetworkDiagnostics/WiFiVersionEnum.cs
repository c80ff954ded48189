/*
 * Byte-backed Wi-Fi versions with lowercase member names, running from a at 0 to ah at 6.
 */
namespace RenriLia.Matter.Models.Enums.WifiNetworkDiagnostics
{
    public enum WiFiVersionEnum : byte
    {
        a = 0,
        b = 1,
        g = 2,
        n = 3,
        ac = 4,
        ax = 5,
        ah = 6,
    }
}
