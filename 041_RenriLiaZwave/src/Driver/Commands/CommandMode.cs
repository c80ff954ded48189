namespace RenriLia.Zwave.Driver.Commands;

/// <summary>
/// Mode byte of the add, remove and controller-change requests.
/// </summary>
public enum CommandMode : byte
{
    /// <summary>Any node, at high power and network wide.</summary>
    StartAnyOptions = 0xC1,
    Stop = 0x05,
}
