namespace RenriLia.EIB.Driver.Tunneling.Enums
{
    /// <summary>
    /// Service families (family id and version) a KNXnet/IP server offers: tunnelling version 2 is
    /// the TunnellingCore of the 3rd edition (tunnelling over TCP).
    /// </summary>
    public enum ServiceFamillies : ushort
    {
        TunnellingCore = 0x0402,
    }
}
