
/*
 * Byte-backed Thread network fault kinds 0 to 3, with Unspecified as the default.
 */
namespace RenriLia.Matter.Models.Enums.ThreadNetworkDiagnostics
{
    public enum NetworkFaultEnum : byte
    {
        Unspecified = 0,
        LinkDown = 1,
        HardwareFailure = 2,
        NetworkJammed = 3,
    }
}
