namespace RenriLia.Matter.Models.Enums.WifiNetworkDiagnostics
{
    /// <summary>
    /// Matter SecurityTypeEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum SecurityTypeEnum : byte
    {
        Unspecified = 0,
        None = 1,
        WEP = 2,
        WPA = 3,
        WPA2 = 4,
        WPA3 = 5,
    }
}
