// Stands in for Knx.Falcon.KnxnetIp's IpProtocol.
namespace Knx.Falcon.KnxnetIp
{
    /// <summary>The transport of a KNXnet/IP unicast connection.</summary>
    public enum IpProtocol
    {
        Ipv4Udp,
        Ipv4Tcp,
    }
}
