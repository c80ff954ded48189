namespace RenriLia.Zwave.Common;

/// <summary>
/// How a command-class packet is answered: Get waits for the report, Set completes once the node
/// took it, SetGet takes it and then waits for the report.
/// </summary>
public enum ZwavePacketType
{
    Get,
    Set,
    SetGet,
}
