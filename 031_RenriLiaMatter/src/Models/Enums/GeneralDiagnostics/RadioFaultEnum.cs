namespace RenriLia.Matter.Models.Enums.GeneralDiagnostics
{
    /// <summary>
    /// Matter RadioFaultEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum RadioFaultEnum : byte
    {
        Unspecified = 0,
        WiFiFault = 1,
        CellularFault = 2,
        ThreadFault = 3,
        NFCFault = 4,
        BLEFault = 5,
        EthernetFault = 6,
    }
}
