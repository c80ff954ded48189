namespace RenriLia.Zwave.Common
{
    /// <summary>Command class ids as MultiChannelAssociation names them.</summary>
    public enum ZWCommandClass : byte
    {
        MultiChannelAssociation = 0x8E,
    }
}
