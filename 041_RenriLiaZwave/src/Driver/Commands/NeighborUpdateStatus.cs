/*
 * Codes 0x21 to 0x23 naming started, done and failed neighbor updates.
 */
namespace RenriLia.Zwave.Driver.Commands;

public enum NeighborUpdateStatus
{
    Started = 0x21,
    Done = 0x22,
    Failed = 0x23,
}
