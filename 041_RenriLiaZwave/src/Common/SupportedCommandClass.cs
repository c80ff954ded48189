namespace RenriLia.Zwave.Common
{
    /// <summary>Command class ids as Meter and MultilevelSwitch name them.</summary>
    public enum SupportedCommandClass : byte
    {
        MultilevelSwitch = 0x26,
        Meter = 0x32,
    }
}
