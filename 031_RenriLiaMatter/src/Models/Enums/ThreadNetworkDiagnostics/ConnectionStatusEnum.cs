
/*
 * Byte-backed Thread connection status, with Connected at 0 and NotConnected at 1.
 */
namespace RenriLia.Matter.Models.Enums.ThreadNetworkDiagnostics
{
    public enum ConnectionStatusEnum : byte
    {
        Connected = 0,
        NotConnected = 1,
    }
}
