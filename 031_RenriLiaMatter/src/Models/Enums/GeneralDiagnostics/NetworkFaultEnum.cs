/*
 * Byte codes for kinds of network fault; zero stands for an unspecified fault.
 */
namespace RenriLia.Matter.Models.Enums.GeneralDiagnostics
{
    public enum NetworkFaultEnum : byte
    {
        Unspecified = 0x00,
        HardwareFailure = 0x01,
        NetworkJammed = 0x02,
        ConnectionFailed = 0x03,
    }
}
