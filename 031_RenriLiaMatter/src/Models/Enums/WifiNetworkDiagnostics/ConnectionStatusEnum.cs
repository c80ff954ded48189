
/*
 * Holds the same values as the Thread ConnectionStatusEnum, but is a distinct type in its own
 * namespace.
 */
namespace RenriLia.Matter.Models.Enums.WifiNetworkDiagnostics
{
    public enum ConnectionStatusEnum : byte
    {
        Connected = 0,
        NotConnected = 1,
    }
}
