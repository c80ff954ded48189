namespace RenriLia.Zwave.Driver.Common;

/// <summary>
/// Status byte of an application controller update.
/// </summary>
public enum ControllerCommand : byte
{
    NODE_INFO_RECEIVED = 0x84,
}
