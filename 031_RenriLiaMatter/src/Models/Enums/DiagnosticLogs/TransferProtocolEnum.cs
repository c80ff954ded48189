/*
 * Selects how logs are delivered: inline in the response payload or over BDX.
 */
namespace RenriLia.Matter.Models.Enums.DiagnosticLogs
{
    public enum TransferProtocolEnum : byte
    {
        ResponsePayload = 0x00,
        BDX = 0x01,
    }
}
