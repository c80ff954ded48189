/*
 * Lists the kinds of network address a BACnet device can have.
 */
namespace System.IO.BACnet
{
    public enum BacnetAddressTypes
    {
        None,
        IP,
        MSTP,
        Ethernet,
        ArcNet,
        LonTalk,
        PTP,
        IPV6
    }
}
