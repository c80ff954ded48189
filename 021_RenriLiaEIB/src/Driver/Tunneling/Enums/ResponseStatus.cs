namespace RenriLia.EIB.Driver.Tunneling.Enums
{
    /// <summary>Status of a CONNECTIONSTATE_RESPONSE (KNXnet/IP common error codes).</summary>
    public enum ResponseStatus : byte
    {
        None = 0x00,
        ConnectionId = 0x21,
        DataConnection = 0x26,
        KnxConnection = 0x27,
    }
}
