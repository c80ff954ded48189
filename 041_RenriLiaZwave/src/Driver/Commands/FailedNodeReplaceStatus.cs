/*
 * Codes 0x03 to 0x05 naming waiting, done and failed replacement states.
 */
namespace RenriLia.Zwave.Driver.Commands;

public enum FailedNodeReplaceStatus
{
    Waiting = 0x03,
    Done = 0x04,
    Failed = 0x05,
}
