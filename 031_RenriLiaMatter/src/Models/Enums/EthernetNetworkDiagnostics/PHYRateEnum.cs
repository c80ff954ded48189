namespace RenriLia.Matter.Models.Enums.EthernetNetworkDiagnostics
{
    /// <summary>
    /// Matter PHYRateEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum PHYRateEnum : byte
    {
        Rate10M = 0,
        Rate100M = 1,
        Rate1G = 2,
        Rate25G = 3,
        Rate5G = 4,
        Rate10G = 5,
        Rate40G = 6,
        Rate100G = 7,
        Rate200G = 8,
        Rate400G = 9,
    }
}
