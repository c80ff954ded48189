/*
 * Byte result codes for a log request, with zero meaning success.
 */
namespace RenriLia.Matter.Models.Enums.DiagnosticLogs
{
    public enum StatusEnum : byte
    {
        Success = 0x00,
        Exhausted = 0x01,
        NoLogs = 0x02,
        Busy = 0x03,
        Denied = 0x04,
    }
}
