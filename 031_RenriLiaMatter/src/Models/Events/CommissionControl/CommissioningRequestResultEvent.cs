/*
 * Holds a commissioning request result: request and client node IDs plus a status code.
 */
namespace RenriLia.Matter.Models.Events.CommissionControl;

public class CommissioningRequestResultEvent
{
    // uint64
    public ulong RequestID { get; set; }
    // uint64
    public ulong ClientNodeID { get; set; }
    // uint8
    public byte StatusCode { get; set; }
}
